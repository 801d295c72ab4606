namespace JaltaVan.Valviza.Devices {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class FilmApplicatorStrings {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal FilmApplicatorStrings() {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("JaltaVan.Valviza.Devices.FilmApplicatorStrings", typeof(FilmApplicatorStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }


        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string Aborted {
            get {
                return ResourceManager.GetString("Aborted", resourceCulture);
            }
        }

        internal static string ClearForHardwareInit {
            get {
                return ResourceManager.GetString("ClearForHardwareInit", resourceCulture);
            }
        }

        internal static string DeviceBusy {
            get {
                return ResourceManager.GetString("DeviceBusy", resourceCulture);
            }
        }

        internal static string DeviceConnecting {
            get {
                return ResourceManager.GetString("DeviceConnecting", resourceCulture);
            }
        }

        internal static string DeviceLoaded {
            get {
                return ResourceManager.GetString("DeviceLoaded", resourceCulture);
            }
        }

        internal static string DeviceLoadedRequiresHardwareInitialization {
            get {
                return ResourceManager.GetString("DeviceLoadedRequiresHardwareInitialization", resourceCulture);
            }
        }

        internal static string DeviceLoadFailed {
            get {
                return ResourceManager.GetString("DeviceLoadFailed", resourceCulture);
            }
        }

        internal static string DeviceLoading {
            get {
                return ResourceManager.GetString("DeviceLoading", resourceCulture);
            }
        }

        internal static string DeviceReleased {
            get {
                return ResourceManager.GetString("DeviceReleased", resourceCulture);
            }
        }

        internal static string ExceptionDuringLoad {
            get {
                return ResourceManager.GetString("ExceptionDuringLoad", resourceCulture);
            }
        }

        internal static string HwiFail {
            get {
                return ResourceManager.GetString("HwiFail", resourceCulture);
            }
        }

        internal static string HwiIgnored {
            get {
                return ResourceManager.GetString("HwiIgnored", resourceCulture);
            }
        }

        internal static string HwiModeEntered {
            get {
                return ResourceManager.GetString("HwiModeEntered", resourceCulture);
            }
        }

        internal static string HwiModeEntering {
            get {
                return ResourceManager.GetString("HwiModeEntering", resourceCulture);
            }
        }

        internal static string HwiNext {
            get {
                return ResourceManager.GetString("HwiNext", resourceCulture);
            }
        }

        internal static string HwiSuccess {
            get {
                return ResourceManager.GetString("HwiSuccess", resourceCulture);
            }
        }

        internal static string MeasureModeEntered {
            get {
                return ResourceManager.GetString("MeasureModeEntered", resourceCulture);
            }
        }

        internal static string RunFail {
            get {
                return ResourceManager.GetString("RunFail", resourceCulture);
            }
        }

        internal static string RunMeasurement {
            get {
                return ResourceManager.GetString("RunMeasurement", resourceCulture);
            }
        }

        internal static string RunModeEntered {
            get {
                return ResourceManager.GetString("RunModeEntered", resourceCulture);
            }
        }

        internal static string RunModeEntering {
            get {
                return ResourceManager.GetString("RunModeEntering", resourceCulture);
            }
        }

        internal static string RunNext {
            get {
                return ResourceManager.GetString("RunNext", resourceCulture);
            }
        }

        internal static string RunNotOperational {
            get {
                return ResourceManager.GetString("RunNotOperational", resourceCulture);
            }
        }

        internal static string RunSuccess {
            get {
                return ResourceManager.GetString("RunSuccess", resourceCulture);
            }
        }
    }
}
