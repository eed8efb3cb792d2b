using System;

namespace DALSARIO.MiTS.Common.VM
{
    /// <summary>
    /// View model for a single post or video
    /// </summary>
    public abstract class SingleEntryContentVM
    {
        /// <summary>
        /// Title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Posted Date
        /// </summary>
        public DateTimeOffset DateTime { get; set; }

        /// <summary>
        /// Hyperlink
        /// </summary>
        public Uri URL { get; set; }

        /// <summary>
        /// Generic
        /// </summary>
        /// <param name="title"> Title </param>
        /// <param name="date"> Posted date </param>
        /// <param name="url"> Hyperlink </param>
        protected SingleEntryContentVM(string title, DateTimeOffset date, Uri url)
        {
            // Values are stored as given. The feed code can pass an empty string for the summary,
            // while title and URL come straight from the feed.
            Title = title;
            DateTime = date;
            URL = url;
        }
    }

    /// <summary>
    /// View model for a post
    /// </summary>
    public class PostVM : SingleEntryContentVM
    {
        /// <summary>
        /// Post summary (text)
        /// </summary>
        public string Summary { get; set; }

        /// <summary>
        /// Post view model
        /// </summary>
        /// <remarks>
        /// Post doesn't have an image
        /// </remarks>
        public PostVM(string summary, string title, DateTimeOffset date, Uri url) : base(title, date, url)
        {
            Summary = summary;
        }
    }

    /// <summary>
    /// Video view model (with thumbnail)
    /// </summary>
    public class VideoVM : SingleEntryContentVM
    {

        /// <summary>
        /// Thumbnail URL
        /// </summary>
        public string ThumbnailURL { get; set; }

        /// <summary>
        /// Video View Model
        /// </summary>
        /// <param name="thumbnail"> Thumbnail url </param>
        public VideoVM(string thumbnail, string title, DateTimeOffset date, Uri url) : base(title, date, url)
        {
            ThumbnailURL = thumbnail;
        }
    }

    /// <summary>
    /// Generic Content Section View Model
    /// </summary>
    public abstract class ContentSectionVM
    {
        /// <summary>
        /// Section Title
        /// </summary>
        public string Title { get; set; }
    }

    /// <summary>
    /// Generic View Model for a content section
    /// </summary>
    /// <typeparam name="T"> Type of content (Post or Video) </typeparam>
    public abstract class ContentSectionVM<T> : ContentSectionVM where T : SingleEntryContentVM
    {
        /// <summary>
        /// Content in this section
        /// </summary>
        public System.Collections.Generic.List<T> Contents { get; }

        /// <summary>
        /// Creates an empty section
        /// </summary>
        protected ContentSectionVM()
        {
            // Contents is created once and the property has no setter. Sections are filled by
            // adding items, not by replacing the list.
            Contents = new System.Collections.Generic.List<T>();
        }
    }

    /// <summary>
    /// Post Section
    /// </summary>
    public class PostSectionVM : ContentSectionVM<PostVM>
    {
    }

    /// <summary>
    /// Video Section
    /// </summary>
    public class VideoSectionVM : ContentSectionVM<VideoVM>
    {
    }
}
