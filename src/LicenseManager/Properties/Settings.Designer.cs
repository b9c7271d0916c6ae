using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Configuration;
using System.Diagnostics;

namespace LicenseManager.Properties
{
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "9.0.0.0")]
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return defaultInstance;
            }
        }

        [UserScopedSetting()]
        [DebuggerNonUserCode()]
        [DefaultSettingValue("")]
        public string FlexExePath
        {
            get
            {
                return ((string)(this["FlexExePath"]));
            }
            set
            {
                this["FlexExePath"] = value;
            }
        }

        [UserScopedSetting()]
        [DebuggerNonUserCode()]
        [DefaultSettingValue("")]
        public string FlexlmLicPath
        {
            get
            {
                return ((string)(this["FlexlmLicPath"]));
            }
            set
            {
                this["FlexlmLicPath"] = value;
            }
        }

        [UserScopedSetting()]
        [DebuggerNonUserCode()]
        [DefaultSettingValue("")]
        public string OSLicTarget
        {
            get
            {
                return ((string)(this["OSLicTarget"]));
            }
            set
            {
                this["OSLicTarget"] = value;
            }
        }

        [UserScopedSetting()]
        [DebuggerNonUserCode()]
        [DefaultSettingValue("False")]
        public bool ProhibitModify
        {
            get
            {
                return ((bool)(this["ProhibitModify"]));
            }
            set
            {
                this["ProhibitModify"] = value;
            }
        }

        [UserScopedSetting()]
        [DebuggerNonUserCode()]
        [DefaultSettingValue("False")]
        public bool ShowPoolColumn
        {
            get
            {
                return ((bool)(this["ShowPoolColumn"]));
            }
            set
            {
                this["ShowPoolColumn"] = value;
            }
        }

        [UserScopedSetting()]
        [DebuggerNonUserCode()]
        [DefaultSettingValue("False")]
        public bool CascadingEdit
        {
            get
            {
                return ((bool)(this["CascadingEdit"]));
            }
            set
            {
                this["CascadingEdit"] = value;
            }
        }

        [UserScopedSetting()]
        [DebuggerNonUserCode()]
        [DefaultSettingValue("False")]
        public bool SacrificeNonPersonal
        {
            get
            {
                return ((bool)(this["SacrificeNonPersonal"]));
            }
            set
            {
                this["SacrificeNonPersonal"] = value;
            }
        }

        [UserScopedSetting()]
        [DebuggerNonUserCode()]
        [DefaultSettingValue("0")]
        public int UILanguage
        {
            get
            {
                return ((int)(this["UILanguage"]));
            }
            set
            {
                this["UILanguage"] = value;
            }
        }
    }
}
