/*
 * A Save As variant that writes the project to a file with one of the integrator extensions. It
 * uses its own XML serializer with legacy type mapping instead of an injected one, and takes the
 * target path from a plain save file dialog instead of the project dialog.
 */
using System;
using System.Linq;
using DALSARIO.Library.Serialization;
using DALSARIO.Library.Serialization.Core;
using DALSARIO.Library.Serialization.TypeMapping;
using DALSARIO.Library.Serialization.XML;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Various;
using DALSARIO.Utilities.Logs;

namespace DALSARIO.MiTS.Common.VM.Menu.Commands.FileCommands
{
    public class SyncToC3D : SaveAsBase
    {
        private readonly Open.OpenParams _oParams;
        private readonly IFileDialogProvider _fileProvider;

        public SyncToC3D(ProjectState state, MessageBoxService msgSrv, ILogger logger, IFileDialogProvider fileProvider, IDialogService DialogSvc, Open.OpenParams oParam )
            : base(state, msgSrv, logger, SerializerConstructor())
        {
            _oParams = oParam;
            _fileProvider = fileProvider;
        }

        protected override Tuple<bool?, string> ShowCustomSaveAsDialog(IProject project)
        {
            var extensions = _oParams.Extensions.IntegratorExtension;
            // Each integrator extension becomes "Description|*.ext" and these are joined with "|",
            // so two entries give "Model|*.abc|Other|*.def".
            var filter = string.Join("|", extensions.Select(e => e.Description + "|*." + e.Extension));

            var fileParam = new FileDialogOptions
            {
                Filter = filter,
            };

            var file = _fileProvider.ShowSaveFileDialog(fileParam);
            // A cancelled dialog returns false with a null path; a chosen path returns true with
            // that path.
            if(file == null) return new Tuple<bool?, string>(false, file);

            return new Tuple<bool?, string>(true, file);
        }

        /// <summary>
        /// Static because it runs as an argument to the base constructor, before this instance
        /// exists. It builds an XContainer-to-XContainer serializer from an XML configuration and a
        /// LegacyMapping.
        /// </summary>
        private static ISerializer SerializerConstructor()
        {
            ILegacyMapping lm = new LegacyMapping();
            var serializer = new Serializer<System.Xml.Linq.XContainer, System.Xml.Linq.XContainer>(new XMLSerializationConfig(),
                                                                                                                 null, lm);
            return serializer;
        }
    }
}
