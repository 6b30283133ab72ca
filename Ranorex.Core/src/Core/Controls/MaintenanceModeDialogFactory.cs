/*
 * Creates maintenance mode dialogs without a compile-time reference to the dialog class. Each
 * wrapper forwards its three calls to one shared instance, which is created by reflection from an
 * assembly-qualified type name. The wrapper's static constructor builds that instance the first
 * time the wrapper type is used, so every wrapper shares the same dialog object.
 */
using System;
using Ranorex.Core.Controls.MaintenanceMode;

namespace Ranorex.Core.Controls
{
    internal static class MaintenanceModeDialogFactory
    {
        internal const string MaintenanceModeDialogTargetFullyQualifiedName = "Ranorex.Controls.Dialogs.MaintenanceMode.MaintenanceModeDialog, Ranorex.Controls";

        public static IMaintenanceModeDialog Create()
        {
            return new MaintenanceModeDialogWrapper();
        }

        private class MaintenanceModeDialogWrapper : IMaintenanceModeDialog
        {
            private static readonly IMaintenanceModeDialog dlgInst;

            static MaintenanceModeDialogWrapper()
            {
                // If the type cannot be resolved or created, the static constructor throws, and
                // the runtime then reports TypeInitializationException on this use and on every
                // later use of the wrapper type.
                dlgInst = (IMaintenanceModeDialog)Activator.CreateInstance(
                    ValueConverter.FromString<System.Type>(MaintenanceModeDialogTargetFullyQualifiedName));
            }

            public MaintenanceModeResult ShowAttributeValidation(
                ValidationException exception,
                IAttributeValidation attributeValidation,
                string reportViewFilePath)
            {
                return dlgInst.ShowAttributeValidation(
                    exception,
                    attributeValidation,
                    reportViewFilePath);
            }

            public MaintenanceModeResult ShowElementNotFound(
                RanorexException ex,
                Repository.IRepositoryEntry info,
                string reportViewFilePath)
            {
                return dlgInst.ShowElementNotFound(
                    ex,
                    info,
                    reportViewFilePath);
            }

            public MaintenanceModeResult ShowExceptionMessage(
                RanorexException ex,
                string reportViewFilePath)
            {
                return dlgInst.ShowExceptionMessage(ex, reportViewFilePath);
            }
        }
    }
}
