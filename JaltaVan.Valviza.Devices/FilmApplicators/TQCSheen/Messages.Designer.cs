namespace JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Messages {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Messages() {
		}
		
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Messages", typeof(Messages).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				return resourceCulture;
			}
			set {
				resourceCulture = value;
			}
		}
		
		internal static string ClearForHardwareInit {
			get {
				return ResourceManager.GetString("ClearForHardwareInit", resourceCulture);
			}
		}
		
		internal static string MoveToTheStart {
			get {
				return ResourceManager.GetString("MoveToTheStart", resourceCulture);
			}
		}
		
		internal static string NotOperational {
			get {
				return ResourceManager.GetString("NotOperational", resourceCulture);
			}
		}
		
		internal static string PlaceApplicator {
			get {
				return ResourceManager.GetString("PlaceApplicator", resourceCulture);
			}
		}
		
		internal static string PlaceTestChart {
			get {
				return ResourceManager.GetString("PlaceTestChart", resourceCulture);
			}
		}
		
		internal static string PlaceTestChartWithVacuum {
			get {
				return ResourceManager.GetString("PlaceTestChartWithVacuum", resourceCulture);
			}
		}
		
		internal static string RemoveApplicator {
			get {
				return ResourceManager.GetString("RemoveApplicator", resourceCulture);
			}
		}
	}
}
