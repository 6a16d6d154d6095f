/*
 * Setting object that holds the list of ProgramPath entries and is identified by a fixed ClassID.
 * The constructor starts with an empty list. ClearAllSettings empties that list in place, so every
 * holder of the same list reference sees the removal.
 */
using System;
using System.Collections.Generic;

namespace Cydemex.TalroZa.Server.Configuration.Drift
{
    [Serializable]
    public class ProgramPathSettings : ConfigurationItemSetting
    {
        private List<ProgramPath> _programPaths;

        public List<ProgramPath> ProgramPaths
        {
            get { return _programPaths; }
            set { _programPaths = value; }
        }

        public ProgramPathSettings()
        {
            ProgramPaths = new List<ProgramPath>();
        }

        public void ClearAllSettings()
        {
            ProgramPaths.Clear();
        }

        public override Guid ClassID
        {
            // The Guid is rebuilt from the same literal on each call, which keeps the class ID
            // constant.
            get { return new Guid("{4075F6ED-FB5F-4F5E-8196-337B061982A3}"); }
        }
    }
}
