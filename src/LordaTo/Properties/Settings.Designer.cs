namespace LordaTo.Properties
{
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("dedecms.xml")]
        public string curtag
        {
            get { return ((string)(this["curtag"])); }
            set { this["curtag"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int showtype
        {
            get { return ((int)(this["showtype"])); }
            set { this["showtype"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Office2007Blue")]
        public global::ComponentFactory.Krypton.Toolkit.PaletteModeManager skin
        {
            get { return ((global::ComponentFactory.Krypton.Toolkit.PaletteModeManager)(this["skin"])); }
            set { this["skin"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("D:\\仿站")]
        public string SaveFolder
        {
            get { return ((string)(this["SaveFolder"])); }
            set { this["SaveFolder"] = value; }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:64473/api.asmx")]
        public string LordaTo_api_mou18_com_LordaToAPI
        {
            get { return ((string)(this["LordaTo_api_mou18_com_LordaToAPI"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:64473/auth.asmx")]
        public string AuthUrl
        {
            get { return ((string)(this["AuthUrl"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:64473/dk31.asmx")]
        public string AgentApiUrl
        {
            get { return ((string)(this["AgentApiUrl"])); }
        }
    }
}
