using System;
using System.Collections.Generic;
using DALSARIO.Civil3DIntegrator.VM;

namespace DALSARIO.Civil3DIntegrator.UI
{
    /// <summary>
    /// The window type shown for each dialog view model type.
    /// </summary>
    public static class BindingResources
    {
        public static Dictionary<Type, Type> ViewModelDictionary { get; } = new Dictionary<Type, Type>
        {
            { typeof(ParamSettingsVM), typeof(DialogWindow) },
            { typeof(CreateGroupVM), typeof(DialogWindow) },
            { typeof(CreateC3DNewNetworkVM), typeof(DialogWindow) },
            { typeof(AboutDialogVM), typeof(AboutDialog) },
        };
    }
}
