/*
 * Builds an IFC model in memory and hands it to a serialization callback, with subclasses choosing
 * the schema and supplying the element creators. Export creates a store holding a project set to
 * SI units, adds a site named after the project, then runs every creator inside one transaction.
 * Each creator's failure status and reasons are gathered into the result, and each element it
 * returns is attached to the site. The transaction is committed before the callback runs, and the
 * store is disposed once the callback returns. Credentials come from the entry assembly's version
 * info unless the caller passes its own.
 */
using DALSARIO.MiTS.Common.Data.Entities;
using Xbim.Common;
using Xbim.Common.Step21;
using System.Linq;
using Xbim.Ifc;
using Xbim.Ifc4.GeometricConstraintResource;
using Xbim.Ifc4.Kernel;
using Xbim.Ifc4.MeasureResource;
using Xbim.Ifc4.ProductExtension;
using Xbim.IO;
using System.Collections.Generic;
using System;
using System.Reflection;
using System.Diagnostics;

namespace DALSARIO.MiTS.Common.Data.BIM
{
    public abstract class IfcConverter
    {
        public abstract XbimSchemaVersion SchemaVersion { get; }
        protected abstract IEnumerable<IInfrastructureElementCreator> GetEntityCreators(IfcStore model, Dictionary<string, bool?> options);
        public XbimEditorCredentials Credentials { get; }

        /// <summary>
        /// With no entry assembly, empty credentials are used. Otherwise the company name fills the
        /// developer, organisation and both editor name fields, and the product name serves as both
        /// full name and identifier.
        /// </summary>
        private static XbimEditorCredentials CredentialCreator()
        {
            var entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly == null)
            {
                return new XbimEditorCredentials();
            }

            var v = FileVersionInfo.GetVersionInfo(entryAssembly.Location);
            return new XbimEditorCredentials()
            {
                ApplicationDevelopersName = v.CompanyName,
                ApplicationFullName = v.ProductName,
                ApplicationIdentifier = v.ProductName,
                ApplicationVersion = v.ProductVersion,
                EditorsFamilyName = v.CompanyName,
                EditorsGivenName = v.CompanyName,
                EditorsOrganisationName = v.CompanyName,
            };
        }
        public IfcConverter() : this(CredentialCreator())
        {
        }
        public IfcConverter(XbimEditorCredentials credentials)
        {
            Credentials = credentials;
        }

        /// <summary>
        /// The project is created and committed in its own transaction before anything else,
        /// because CreateSite looks it up to attach the site.
        /// </summary>
        private static IfcStore CreateandInitModel(string projectName, XbimSchemaVersion schemaVersion, XbimEditorCredentials credentials)
        {
            var model = IfcStore.Create(credentials, schemaVersion, XbimStoreType.InMemoryModel);

            using (var txn = model.BeginTransaction("Initialise Model"))
            {
                var project = model.Instances.New<IfcProject>();
                project.Initialize(ProjectUnits.SIUnitsUK);
                project.Name = projectName;
                txn.Commit();
            }
            return model;
        }
        private static IfcSite CreateSite(IfcStore model, string name)
        {
            using (var txn = model.BeginTransaction("Create a site"))
            {
                var site = model.Instances.New<IfcSite>();
                site.Name = name;
                // Takes the first local placement found in the model, or null when the model holds
                // none.
                IfcLocalPlacement placement = model.Instances.FirstOrDefault<IfcLocalPlacement>();
                site.ObjectPlacement = placement;
                // Requires the project made by CreateandInitModel to exist.
                model.Instances.OfType<IfcProject>().FirstOrDefault().AddSite(site);
                txn.Commit();
                return site;
            }
        }

        /// <summary>
        /// A failing creator overwrites EnumStatus, so the status of the last failing creator is
        /// the one reported. Failure reasons from all failing creators accumulate. Elements a
        /// creator returns are added to the site even when that creator reports a failure.
        /// </summary>
        internal BIMExportFullResult Export(string projName, Dictionary<string, bool?> options, Action<IfcStore> serializationAction)
        {
            using (IfcStore model = IfcConverter.CreateandInitModel(projName, this.SchemaVersion, this.Credentials))
            {
                var resultMessage = new BIMExportFullResult();
                var site = IfcConverter.CreateSite(model, projName);
                using (ITransaction txn = model.BeginTransaction(null))
                {
                    foreach (var t in GetEntityCreators(model, options))
                    {
                        var result = t.Create();
                        if (result.Item1.EnumStatus != BIMExportedStatus.Success)
                        {
                            resultMessage.EnumStatus = result.Item1.EnumStatus;
                            resultMessage.FailureReasons.AddRange(result.Item1.FailureReasons);
                        }
                        foreach (var p in result.Item2)
                        {
                            site.AddElement(p);
                        }
                    }
                    // The commit comes before serialization, so the callback sees every created
                    // element.
                    txn.Commit();
                    serializationAction(model);
                    return resultMessage;
                }
            }
        }

        /// <summary>
        /// Saves the model to fileName in IFC format through the serialization callback.
        /// </summary>
        public BIMExportFullResult Export(string fileName, string projName, Dictionary<string, bool?> options)
        {
            static void Save(string fileName, IfcStore model)
            {
                model.SaveAs(fileName, StorageType.Ifc);
            }

            return Export(projName, options, (model) => Save(fileName, model));
        }

    }
}
