/*
 * Loads the news panel's blog, announcement and video sections on a background thread. LoadData
 * calls LongLoadData, which returns early when an opt-out value exists in the registry and
 * otherwise starts AsyncLoad asynchronously. AsyncLoad runs GenerateItems, which fetches each feed
 * in turn through FeedPuller and wraps the entries into typed sections with SectionVMGenerator.
 * Sections is replaced once, as a whole, when all three feeds have been processed.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.Windows.Input;
using DALSARIO.Library.Mvvm;
using DALSARIO.Library.Mvvm.Commands;
using DALSARIO.MiTS.Common.Data.Resources;
using Microsoft.Win32;

using static DALSARIO.MiTS.Common.VM.FeedPuller;

namespace DALSARIO.MiTS.Common.VM
{
    /// <summary>
    /// View model for the news panel
    /// </summary>
    public class NewsPanelVM : ObservableObject
    {
        /// <summary>
        /// Any value named IgnoreNews under this HKLM subkey turns the news off, whatever its
        /// content.
        /// </summary>
        internal const string RegistrySubkey = @"SOFTWARE\DALSARIO Innovation Sdn Bhd";
        internal const string RegistryKeyName = "IgnoreNews";

        /// <summary>
        /// Content sections
        /// </summary>
        public IEnumerable<ContentSectionVM> Sections
        {
            get => Get<IEnumerable<ContentSectionVM>>();
            private set => Set(value);
        }

        /// <summary>
        /// Load Command to load data
        /// </summary>
        public ICommand LoadData { get; }

        /// <summary>
        /// News panel View Model
        /// </summary>
        public NewsPanelVM()
        {
            LoadData = new SimpleCommand(LongLoadData);
            // The list starts empty, so Sections is never null before the load finishes.
            Sections = new List<ContentSectionVM>();
        }

        /// <summary>
        /// Long data loader
        /// </summary>
        public void LongLoadData()
        {
            try
            {
                // OpenSubKey returns null when the subkey is missing. The ?. then yields null and
                // loading goes ahead.
                using (RegistryKey resourceKey = Registry.LocalMachine.OpenSubKey(RegistrySubkey, RegistryKeyPermissionCheck.ReadSubTree))
                {
                    if (resourceKey?.GetValue(RegistryKeyName) != null) return;
                }

                // BeginInvoke runs AsyncLoad on a thread-pool thread, so the command returns at
                // once.
                new Action(AsyncLoad).BeginInvoke(null, null);
            }
            catch
            {
                // Not these again. Just ignore it.
            }
        }

        private void AsyncLoad()
        {
            // GenerateItems is lazy, so it is copied into a list here on the background thread,
            // which fetches the feeds once before Sections is set.
            Sections = new List<ContentSectionVM>(GenerateItems());
        }

        /// <summary>
        /// Sections are produced in this order: blogs, announcements, then videos.
        /// </summary>
        private static IEnumerable<ContentSectionVM> GenerateItems()
        {
            yield return PostSectionVM(WebsiteResources.DALSARIO100 + "/category/blog/feed/", "Latest Blogs");
            yield return PostSectionVM(WebsiteResources.DALSARIO100 + "/category/announcements/feed/", "Latest Announcements");
            yield return GenerateVideoSections(WebsiteResources.YOUTUBE + "/feeds/videos.xml?channel_id=EXAMPLE_CHANNEL_ID", "Latest Videos");
        }

        /// <summary>
        /// Creates T with the section title, then appends every entry the generator returns for the
        /// URL. A failed feed gives a section with that title and no contents.
        /// </summary>
        private static T SectionVMGenerator<T, U>(string postFeedURL, string sectionTitle, Func<string, IEnumerable<U>> singleEntryGenerator)
            where T : ContentSectionVM<U>, new() where U : SingleEntryContentVM
        {
            var auxSection = new T() { Title = sectionTitle };
            foreach (var item in singleEntryGenerator(postFeedURL))
            {
                auxSection.Contents.Add(item);
            }
            return auxSection;
        }

        private static PostSectionVM PostSectionVM(string postFeedURL, string sectionTitle)
        {
            return SectionVMGenerator<PostSectionVM, PostVM>(postFeedURL, sectionTitle, PostFeed);
        }

        private static VideoSectionVM GenerateVideoSections(string videoFeedURL, string sectionTitle)
        {
            return SectionVMGenerator<VideoSectionVM, VideoVM>(videoFeedURL, sectionTitle, VideoFeed);
        }
    }
}
