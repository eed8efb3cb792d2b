using System;
using Autofac;
using DALSARIO.MiTS.Common.VM.Dialogs;
using DALSARIO.MiTS.Common.VM.Menu.Buttons;
using DALSARIO.MiTS.Common.VM.Menu.Commands;
using DALSARIO.MiTS.Common.VM.Menu.Tabs;
using DALSARIO.MiTS.Common.VM.Parameters;

namespace DALSARIO.MiTS.Tests
{
    /// <summary>
    /// The menu's Options tab, registered as the scan of the view-model assembly would. The rest of
    /// the menu doesn't load under Mono (see TestStart).
    /// </summary>
    public static class MenuTypes
    {
        public static void Register(ContainerBuilder builder)
        {
            builder.RegisterTypes(typeof(OptionsTab), typeof(ParametersButton), typeof(ParametersCommand), typeof(UserSettingsCommand))
                .AsSelf().AsImplementedInterfaces();
            builder.RegisterInstance<Func<ParametersContentVM, ParametersDialogVM>>(c => throw new InvalidOperationException("parameters dialog"));
        }
    }
}
