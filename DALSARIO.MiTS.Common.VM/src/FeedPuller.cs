/*
 * Downloads syndication feeds over HTTP and turns their items into PostVM or VideoVM entries. Both
 * public methods hand RetrieveContent a callback that appends to a list they own, and return that
 * list after the call. Any failure while loading or processing is swallowed, so the result keeps
 * the items added before the failure and may be empty. The MediaGroup, MediaContent and Thumbnail
 * classes map the media group extension element through XmlSerializer so that video thumbnails can
 * be read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel.Syndication;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

namespace DALSARIO.MiTS.Common.VM
{
    /// <summary>
    /// Media containers to hold Url and dimensions.
    /// </summary>
    public class MediaContent
    {
        /// <summary>
        /// Url
        /// </summary>
        [XmlAttribute("url")]
        public string Url { get; set; }

        /// <summary>
        /// Height
        /// </summary>
        [XmlAttribute("height")]
        public int Height { get; set; }

        /// <summary>
        /// Width
        /// </summary>
        [XmlAttribute("width")]
        public int Width { get; set; }

        /// <summary>
        /// Type
        /// </summary>
        [XmlAttribute("type")]
        public string Type { get; set; }
    }

    /// <summary>
    /// Thumbnail
    /// </summary>
    public class Thumbnail
    {
        /// <summary>
        /// Url
        /// </summary>
        [XmlAttribute("url")]
        public string Url { get; set; }

        /// <summary>
        /// Height
        /// </summary>
        [XmlAttribute("height")]
        public int Height { get; set; }

        /// <summary>
        /// Width
        /// </summary>
        [XmlAttribute("width")]
        public int Width { get; set; }
    }

    /// <summary>
    /// Media Group
    /// </summary>
    [XmlRoot("group", Namespace = "http://search.yahoo.com/mrss/")]
    public class MediaGroup
    {
        /// <summary>
        /// Media contents
        /// </summary>
        [XmlElement(ElementName = "content", Namespace = "http://search.yahoo.com/mrss/")]
        public MediaContent[] Contents { get; set; }

        /// <summary>
        /// Thumbnails
        /// </summary>
        [XmlElement(ElementName = "thumbnail", Namespace = "http://search.yahoo.com/mrss/")]
        public Thumbnail[] Thumbnails { get; set; }
    }

    /// <summary>
    /// Feed Puller utilities
    /// </summary>
    public static class FeedPuller
    {
        /// <summary>
        /// The feed is fetched, parsed and passed to retrieveAction, all inside one try. Errors
        /// from the network, from parsing or from the callback itself end the call silently.
        /// </summary>
        private static void RetrieveContent(string url, Action<SyndicationFeed> retrieveAction)
        {

            try
            {
                WebRequest request = WebRequest.Create(url);
                // WebRequest.Timeout is in milliseconds, so GetResponse gives up after 1.5
                // seconds.
                request.Timeout = 1500;

                // Both usings close the response and the reader even when parsing or the callback
                // throws.
                using (var webResponse = request.GetResponse())
                using (var xmlReader = XmlReader.Create(webResponse.GetResponseStream()))
                {
                    // SyndicationFeed.Load reads both RSS 2.0 and Atom documents.
                    SyndicationFeed rssFeed = SyndicationFeed.Load(xmlReader);
                    retrieveAction(rssFeed);
                }
            }
            catch
            {
                // lets swallow everything
            }
        }

        /// <summary>
        /// Generates an IEnumerable of Video containers that has title, date and thumbnail
        /// </summary>
        /// <param name="urle"></param>
        public static IEnumerable<VideoVM> VideoFeed(string urle)
        {
            var videoVM = new List<VideoVM>();
            RetrieveContent(urle, feeds =>
            {
                // One serializer is built per feed and reused for every item.
                var mediaSerializer = new XmlSerializer(typeof(MediaGroup));
                foreach (SyndicationItem item in feeds.Items)
                {
                    string title = item.Title.Text;
                    DateTimeOffset date = item.PublishDate;

                    // Only the first link is used, and items without a link are skipped.
                    var link = item.Links.FirstOrDefault();
                    if (link == null)
                        continue;

                    // Each item's group extension elements are deserialized as MediaGroup, and
                    // only the first is kept.
                    var mediaGroup = item.ElementExtensions.ReadElementExtensions<MediaGroup>("group", "http://search.yahoo.com/mrss/", mediaSerializer).FirstOrDefault();
                    // A missing group gives a null thumbnail, so the item is skipped below.
                    var thumbnail = mediaGroup?.Thumbnails.FirstOrDefault();

                    if (thumbnail == null)
                        continue;

                    videoVM.Add(new VideoVM(thumbnail.Url, title, date, link.Uri));
                }
            });

            return videoVM;
        }

        /// <summary>
        /// Returns the text inside the first &lt;p&gt;…&lt;/p&gt;. For
        /// "&lt;p&gt;Hi&lt;/p&gt;&lt;p&gt;More&lt;/p&gt;", the lazy .*? stops at the first closing
        /// tag and yields "Hi". Singleline lets the capture span newlines.
        /// </summary>
        private static string StripTags(string summary)
        {
            try
            {
                string pattern = "<p>(.*?)<\\/p>";

                var regex = new Regex(pattern, RegexOptions.Singleline);
                var matches = regex.Matches(summary);

                // With no match, indexing throws, and a null summary throws inside Matches. Both
                // cases reach the catch and give an empty string.
                Match match = matches[0];
                return match.Groups[1].Value;
            }
            catch
            {
                return string.Empty;
            }

        }

        /// <summary>
        /// Generates an IEnumerable of Post containers which has title, date and thumbnail
        /// </summary>
        /// <param name="url"></param>
        public static IEnumerable<PostVM> PostFeed(string url)
        {
            var postVM = new List<PostVM>();
            RetrieveContent(url, feed =>
            {
                foreach (SyndicationItem item in feed.Items)
                {
                    // Items without links are skipped, because the first link becomes the post's
                    // URL.
                    if (item.Links.Count == 0)
                        continue;

                    postVM.Add(new PostVM(StripTags(item.Summary.Text), item.Title.Text, item.PublishDate, item.Links[0].Uri));
                }

            });

            return postVM;
        }
    }
}
