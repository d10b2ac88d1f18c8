[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
internal sealed class ResourceStrings {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal ResourceStrings() {
    }
    
    internal static global::System.Resources.ResourceManager ResourceManager {
        get {
            if (object.ReferenceEquals(resourceMan, null)) {
                resourceMan = new global::System.Resources.ResourceManager("ResourceStrings", typeof(ResourceStrings).Assembly);
            }
            return resourceMan;
        }
    }
    
    internal static string GetRibbonXml() {
        return ResourceManager.GetString("RibbonXml", resourceCulture);
    }
    
    internal static string ErrorMsgLoadingRibbonUI {
        get {
            return ResourceManager.GetString("ErrorMsgLoadingRibbonUI", resourceCulture);
        }
    }
    
    internal static string Abandon_One_Workbook_Rule {
        get {
            return ResourceManager.GetString("Abandon_One_Workbook_Rule", resourceCulture);
        }
    }
    
    internal static string Abandon_Multiple_Workbook_Rules_ {
        get {
            return ResourceManager.GetString("Abandon_Multiple_Workbook_Rules_", resourceCulture);
        }
    }
    
    internal static string Abandon_All_Worksheet_Rules {
        get {
            return ResourceManager.GetString("Abandon_All_Worksheet_Rules", resourceCulture);
        }
    }
    
    internal static string AutoLaunchRulesHelper_DeserializeExceptionMessage {
        get {
            return ResourceManager.GetString("AutoLaunchRulesHelper_DeserializeExceptionMessage", resourceCulture);
        }
    }
    
    internal static string AutoLaunchRulesHelper_SerializeExceptionMessage {
        get {
            return ResourceManager.GetString("AutoLaunchRulesHelper_SerializeExceptionMessage", resourceCulture);
        }
    }
}
