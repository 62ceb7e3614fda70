namespace Elvizo.ESD.Common.Applications.Dataflows.Editing.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // The strings the editing code asks for as Properties.Resources, where its own Properties
    // namespace hides Elvizo.ESD.Common.Applications.Dataflows.Properties.Resources. They are
    // read from that class's resources (Properties/Resources.resx), which hold them once.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Elvizo.ESD.Common.Applications.Dataflows.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot Add Connection.
        /// </summary>
        internal static string CannotAddChannelCaption {
            get {
                return ResourceManager.GetString("CannotAddChannelCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create a connection from terminals of the same type.
        /// </summary>
        internal static string CannotAddChannelMsg {
            get {
                return ResourceManager.GetString("CannotAddChannelMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Canvas Object cannot be null!.
        /// </summary>
        internal static string CanvasObjectNullException {
            get {
                return ResourceManager.GetString("CanvasObjectNullException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} ({1}-&gt;{2}).
        /// </summary>
        internal static string DataflowChannel {
            get {
                return ResourceManager.GetString("DataflowChannel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dataflow Type.
        /// </summary>
        internal static string DataflowType {
            get {
                return ResourceManager.GetString("DataflowType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ESDData Designer - {0}.
        /// </summary>
        internal static string DefaultTitleFormat {
            get {
                return ResourceManager.GetString("DefaultTitleFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file selected is not a valid dataflow file. Please try with a valid file.
        /// </summary>
        internal static string FileNotValidDataflow {
            get {
                return ResourceManager.GetString("FileNotValidDataflow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Must be a Channel type!.
        /// </summary>
        internal static string MustBeChannelType {
            get {
                return ResourceManager.GetString("MustBeChannelType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New name cannot be null!.
        /// </summary>
        internal static string NewNameNullException {
            get {
                return ResourceManager.GetString("NewNameNullException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Obj cannot be null!.
        /// </summary>
        internal static string ObjNullException {
            get {
                return ResourceManager.GetString("ObjNullException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Old name cannot be null!.
        /// </summary>
        internal static string OldNameNullException {
            get {
                return ResourceManager.GetString("OldNameNullException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dataflow already exists with this engine type. Do you wish to over write the dataflow?.
        /// </summary>
        internal static string OverwriteDataflow {
            get {
                return ResourceManager.GetString("OverwriteDataflow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Point).
        /// </summary>
        internal static string PointLabel {
            get {
                return ResourceManager.GetString("PointLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Point cannot be null!.
        /// </summary>
        internal static string PointNullException {
            get {
                return ResourceManager.GetString("PointNullException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Process Flow Type.
        /// </summary>
        internal static string ProcessFlowType {
            get {
                return ResourceManager.GetString("ProcessFlowType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This processflow must be exposed as a service before it can be used as a subflow.
        /// </summary>
        internal static string ServiceMustBeExposed {
            get {
                return ResourceManager.GetString("ServiceMustBeExposed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A dataflow can only be used as a subflow if it is exposed as a job. To do so, access the xxxxx through xxxxx and press Mark as Job. The type of execution engine you choose will make the job available to the corresponding repository. Once a job is exposed it will be available in the New Service -&gt; New Subflow dropdown (formerly Stage -&gt; Insert Subflow).
        ///
        ///Pressing No will continue saving the processflow but some services may not execute properly..
        /// </summary>
        internal static string SubflowMustBeExposed {
            get {
                return ResourceManager.GetString("SubflowMustBeExposed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Same Name.
        /// </summary>
        internal static string UniqueNameCaption {
            get {
                return ResourceManager.GetString("UniqueNameCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is already an object with the same name on the server. Please choose a different name for this object since duplicate names are not supported on the server..
        /// </summary>
        internal static string UniqueNameText {
            get {
                return ResourceManager.GetString("UniqueNameText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Used By.
        /// </summary>
        internal static string UsedByTitle {
            get {
                return ResourceManager.GetString("UsedByTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are some validation errors when import the elements(s).
        ///Sometimes, different versions of the imported elements will cause incompatibility and lead to unabled to validate the imported elements.
        ///Please check on following elements:
        ///Stages have been deleted.
        ///Rule Sets have been deleted.
        ///Same Dataflow/Processflow already exists!
        ///Stage configuration have been changed..
        /// </summary>
        internal static string ValidImportScenarios {
            get {
                return ResourceManager.GetString("ValidImportScenarios", resourceCulture);
            }
        }
    }
}
