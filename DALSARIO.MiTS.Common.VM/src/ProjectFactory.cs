using System;
using DALSARIO.Library.Serialization;
using DALSARIO.MiTS.Common.Data;
using DALSARIO.MiTS.Common.Data.Parameters;
using DALSARIO.MiTS.Common.Data.UserSettings;

namespace DALSARIO.MiTS.Common.VM
{
    public abstract class ProjectFactory<P,I>:IProjectFactory where I : IProjectInstance
                                                              where P : IProject
    {
        private readonly Func<P, IProjectMonitorData, IProjectChangedMonitor> _monitorFactory;
        private readonly Func<ProjectInstanceParams> _instanceParamsFactory;
        private readonly Data.UserSettings.UserSettings _userSettings;

        protected abstract I InstanceFactory(P project, ProjectInstanceParams instanceParams);       

        protected ProjectFactory(Func<P, IProjectMonitorData, IProjectChangedMonitor> monitorFactory, Func<ProjectInstanceParams> instanceParamsFac, UserSettingsManager userSettingManager)
        {
            _monitorFactory = monitorFactory;
            _instanceParamsFactory = instanceParamsFac;
            // Only the Settings object current at construction is kept.
            _userSettings = userSettingManager.Settings;
        }

        #region IProjectFactory Members

        public IProjectInstance Create()
        {
            // Activator.CreateInstance requires P to have a public parameterless constructor and
            // throws MissingMethodException otherwise.
            var project = Activator.CreateInstance<P>();
            
            ((IMasterParameter)project.Parameters).CopyFrom(_userSettings.DefaultParameters);

            return Create(project);
        }

        public virtual I Create(P project)
        {
            // A new params object is requested from the factory for each instance.
            return Create(project, _instanceParamsFactory());
        }

        public virtual I Create(P project, ProjectInstanceParams param)
        {
            var instance = InstanceFactory(project, param);
            
            // Ties the project to the instance's ChangeMonitor data, after InstanceFactory has
            // created the instance.
            _monitorFactory(project, instance.ChangeMonitor);

            return instance;
        }
        #endregion
    }
}
