/*
 * Configuration item that registers ProgramPathSettings in its constructor and exposes it as a
 * typed property backed by the base class's setting store, with a fixed ID.
 */
using System;


namespace Cydemex.TalroZa.Server.Configuration.Drift
{
    [Serializable]
    public class DriftConfiguration : CustomConfigurationItem
    {
        public DriftConfiguration()
        {
            // The setting is registered by type here so that the property below can fetch and
            // store it by that same type.
            ConfigurationSettings.Add(typeof(ProgramPathSettings));
        }

        public ProgramPathSettings ProgramPathSetting
        {
            get { return ConfigurationSettings.GetSetting<ProgramPathSettings>(); }
            set { ConfigurationSettings.SetSetting(value); }
        }


        #region ISetupConfigurationItem members

        public override Guid ID
        {
            // A new Guid is built from the same literal on every call, so the ID stays constant
            // across instances.
            get { return new Guid("{BB308332-B6B1-409C-9FAA-C68717CA1CA1}"); }
        }

        #endregion     

    }
}
