/*
 * Time window for the time analysis job; it adds no members and only carries its own display name
 * and description attributes over the inherited window.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using Cydemex.TalroZa.Server.Configuration.UI.Editors;
using Cydemex.TalroZa.Server.Configuration.UI.TypeConverters;
using Cydemex.TalroZa.Server.Configuration.CydemexServerSettings;

namespace Cydemex.TalroZa.Server.Configuration.CydemexServerSettings
{
    [Serializable]
    [Description(@"Inställningar för jobbet Tidanalysunderlag. Ange inom vilkn tid jobbet har tillåtelse att köra.")]
    [DisplayName(@"Tidanalysunderlag begränsning")]
    public sealed class TidAnalysSchedulerTaskTimeRestriction : SchedulerTaskTimeRestrictionBase
    {
    }
}
