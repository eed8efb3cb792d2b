// Stand-in for the Outlook COM interop assembly (Microsoft.Office.Interop.Outlook): the interfaces
// and enums that the callers name. Outlook itself is reached through COM, which this machine
// does not have; nothing here sends or shows mail.
namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders
    {
        olFolderDrafts = 16
    }

    public enum OlAttachmentType
    {
        olByValue = 1
    }

    /// <summary>
    /// The Outlook application object.
    /// </summary>
    public interface Application
    {
    }

    /// <summary>
    /// A mail folder.
    /// </summary>
    public interface Folder
    {
    }

    public interface Attachments
    {
        object Add(object source, object type);
    }

    /// <summary>
    /// A mail message.
    /// </summary>
    public interface _MailItem
    {
        Attachments Attachments { get; }

        void Display(object modal);
    }
}
