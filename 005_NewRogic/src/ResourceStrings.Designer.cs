namespace NewRogic {
    /// <summary>
    ///   一個強類型資源類別，用於查詢當地語系化的字串等等。
    /// </summary>
    // 這個類別是自動產生的，且是利用如 ResGen 或 Visual Studio 之類的工具透過
    // 像是 /str 的指令所產生。
    // 若要加入或移除成員，請編輯您的 .ResX 檔，然後重新執行 ResGen
    // (利用 /str 選項)，或是重建您的 VS 專案。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class ResourceStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourceStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NewRogic.CN", typeof(ResourceStrings).Assembly);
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
        
        internal static string STR_BLACK {
            get {
                return ResourceManager.GetString("STR_BLACK", resourceCulture);
            }
        }
        
        internal static string STR_BLUE {
            get {
                return ResourceManager.GetString("STR_BLUE", resourceCulture);
            }
        }
        
        internal static string STR_CALCULATE_OUT_RANGE {
            get {
                return ResourceManager.GetString("STR_CALCULATE_OUT_RANGE", resourceCulture);
            }
        }
        
        internal static string STR_CHIP_CRASH_BREAK {
            get {
                return ResourceManager.GetString("STR_CHIP_CRASH_BREAK", resourceCulture);
            }
        }
        
        internal static string STR_CONTROL_EXIT {
            get {
                return ResourceManager.GetString("STR_CONTROL_EXIT", resourceCulture);
            }
        }
        
        internal static string STR_CONTROL_SAVE {
            get {
                return ResourceManager.GetString("STR_CONTROL_SAVE", resourceCulture);
            }
        }
        
        internal static string STR_DATA_DOWNLOADING {
            get {
                return ResourceManager.GetString("STR_DATA_DOWNLOADING", resourceCulture);
            }
        }
        
        internal static string STR_DATA_OVERFLOW {
            get {
                return ResourceManager.GetString("STR_DATA_OVERFLOW", resourceCulture);
            }
        }
        
        internal static string STR_DELAY_OUT_RANGE {
            get {
                return ResourceManager.GetString("STR_DELAY_OUT_RANGE", resourceCulture);
            }
        }
        
        internal static string STR_DELETE_CHIP {
            get {
                return ResourceManager.GetString("STR_DELETE_CHIP", resourceCulture);
            }
        }
        
        internal static string STR_DOWNLOAD_COMPLETE {
            get {
                return ResourceManager.GetString("STR_DOWNLOAD_COMPLETE", resourceCulture);
            }
        }
        
        internal static string STR_ENTER_FUNCTION_NAME {
            get {
                return ResourceManager.GetString("STR_ENTER_FUNCTION_NAME", resourceCulture);
            }
        }
        
        internal static string STR_ENTER_VAR {
            get {
                return ResourceManager.GetString("STR_ENTER_VAR", resourceCulture);
            }
        }
        
        internal static string STR_EXIT {
            get {
                return ResourceManager.GetString("STR_EXIT", resourceCulture);
            }
        }
        
        internal static string STR_FILE_USING {
            get {
                return ResourceManager.GetString("STR_FILE_USING", resourceCulture);
            }
        }
        
        internal static string STR_FUNCTION_COUNT_ERROR {
            get {
                return ResourceManager.GetString("STR_FUNCTION_COUNT_ERROR", resourceCulture);
            }
        }
        
        internal static string STR_FUNCTION_NAME_EXIST {
            get {
                return ResourceManager.GetString("STR_FUNCTION_NAME_EXIST", resourceCulture);
            }
        }
        
        internal static string STR_GREEN {
            get {
                return ResourceManager.GetString("STR_GREEN", resourceCulture);
            }
        }
        
        internal static string STR_IFELSE_OUT_RANGE {
            get {
                return ResourceManager.GetString("STR_IFELSE_OUT_RANGE", resourceCulture);
            }
        }
        
        internal static string STR_INFORMATION {
            get {
                return ResourceManager.GetString("STR_INFORMATION", resourceCulture);
            }
        }
        
        internal static string STR_LOCATION {
            get {
                return ResourceManager.GetString("STR_LOCATION", resourceCulture);
            }
        }
        
        internal static string STR_LOOP_OUT_RANGE {
            get {
                return ResourceManager.GetString("STR_LOOP_OUT_RANGE", resourceCulture);
            }
        }
        
        internal static string STR_MAIN_CANCEL {
            get {
                return ResourceManager.GetString("STR_MAIN_CANCEL", resourceCulture);
            }
        }
        
        internal static string STR_MAIN_DELETE_CHIP {
            get {
                return ResourceManager.GetString("STR_MAIN_DELETE_CHIP", resourceCulture);
            }
        }
        
        internal static string STR_NEW_VAR_COMBO {
            get {
                return ResourceManager.GetString("STR_NEW_VAR_COMBO", resourceCulture);
            }
        }
        
        internal static string STR_NEW_VAR_DLG {
            get {
                return ResourceManager.GetString("STR_NEW_VAR_DLG", resourceCulture);
            }
        }
        
        internal static string STR_PORT {
            get {
                return ResourceManager.GetString("STR_PORT", resourceCulture);
            }
        }
        
        internal static string STR_PORT_NOT_CONNECTED {
            get {
                return ResourceManager.GetString("STR_PORT_NOT_CONNECTED", resourceCulture);
            }
        }
        
        internal static string STR_PORT1 {
            get {
                return ResourceManager.GetString("STR_PORT1", resourceCulture);
            }
        }
        
        internal static string STR_PORT2 {
            get {
                return ResourceManager.GetString("STR_PORT2", resourceCulture);
            }
        }
        
        internal static string STR_PORT3 {
            get {
                return ResourceManager.GetString("STR_PORT3", resourceCulture);
            }
        }
        
        internal static string STR_PORT4 {
            get {
                return ResourceManager.GetString("STR_PORT4", resourceCulture);
            }
        }
        
        internal static string STR_PORT5 {
            get {
                return ResourceManager.GetString("STR_PORT5", resourceCulture);
            }
        }
        
        internal static string STR_PORT6 {
            get {
                return ResourceManager.GetString("STR_PORT6", resourceCulture);
            }
        }
        
        internal static string STR_PORT7 {
            get {
                return ResourceManager.GetString("STR_PORT7", resourceCulture);
            }
        }
        
        internal static string STR_PORT8 {
            get {
                return ResourceManager.GetString("STR_PORT8", resourceCulture);
            }
        }
        
        internal static string STR_PROGRAM_NOT_EXIST {
            get {
                return ResourceManager.GetString("STR_PROGRAM_NOT_EXIST", resourceCulture);
            }
        }
        
        internal static string STR_RANDOM_OUT_RANGE {
            get {
                return ResourceManager.GetString("STR_RANDOM_OUT_RANGE", resourceCulture);
            }
        }
        
        internal static string STR_RECENT {
            get {
                return ResourceManager.GetString("STR_RECENT", resourceCulture);
            }
        }
        
        internal static string STR_RED {
            get {
                return ResourceManager.GetString("STR_RED", resourceCulture);
            }
        }
        
        internal static string STR_SAVE {
            get {
                return ResourceManager.GetString("STR_SAVE", resourceCulture);
            }
        }
        
        internal static string STR_SERVO_OUT_RANGE {
            get {
                return ResourceManager.GetString("STR_SERVO_OUT_RANGE", resourceCulture);
            }
        }
        
        internal static string STR_VAR_MAXIMUM {
            get {
                return ResourceManager.GetString("STR_VAR_MAXIMUM", resourceCulture);
            }
        }
        
        internal static string STR_VAR_NAME_EXIST {
            get {
                return ResourceManager.GetString("STR_VAR_NAME_EXIST", resourceCulture);
            }
        }
        
        internal static string STR_VAR_OUT_RANGE {
            get {
                return ResourceManager.GetString("STR_VAR_OUT_RANGE", resourceCulture);
            }
        }
        
        internal static string STR_VAR_WRONG_FORMAT {
            get {
                return ResourceManager.GetString("STR_VAR_WRONG_FORMAT", resourceCulture);
            }
        }
        
        internal static string STR_VERSION_ERROR {
            get {
                return ResourceManager.GetString("STR_VERSION_ERROR", resourceCulture);
            }
        }
        
        internal static string STR_WHILE_OUT_RANGE {
            get {
                return ResourceManager.GetString("STR_WHILE_OUT_RANGE", resourceCulture);
            }
        }
        
        internal static string STR_WHITE {
            get {
                return ResourceManager.GetString("STR_WHITE", resourceCulture);
            }
        }
        
        internal static string STR_WRONG_OUTPORT {
            get {
                return ResourceManager.GetString("STR_WRONG_OUTPORT", resourceCulture);
            }
        }
        
        internal static string STR_YELLOW {
            get {
                return ResourceManager.GetString("STR_YELLOW", resourceCulture);
            }
        }
    }
}
