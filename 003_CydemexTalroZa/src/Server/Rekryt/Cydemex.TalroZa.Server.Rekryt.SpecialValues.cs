namespace Cydemex.TalroZa.Server.Rekryt
{
    /// <summary>
    /// Marker values shared by client and server; both must compare against these exact numbers.
    /// </summary>
    public class SpecialValues
    {
        /// <summary>
        /// Vrdet ska anvndas enbart i betygsfltet 'Kommentar'. Talet ska betyda 'Frhandsbedmning saknas', 'dvs ingen bedmning har gjorts'
        /// 'Bedmning saknas' kan inte behlla detta nummer eftersom denna konstant anvnds redan av andra delar i applikationen, och r ett viktigt
        /// skilje-tecken frn annat. Men d detta r kommentar-fltet somvndas idessa fall, kommer det inte uppst samma 'kollision' igen, dvs
        /// felaktig evaluering.
        /// </summary>
        public const int IntNull = int.MinValue;

        /// <summary>
        /// Dessa specialvrden mste anvndas i alla delar av programvaran som ska evaluera vrderingen av nyrekryteringarna eller platsningarna.
        /// Ska betyda att bedmningen har inte ens startats (bara sparats som bedmning), dvs Bedmning ska vara null i vrderingssammanstllningen.
        /// </summary>
        public const int BedomningSaknas = -2147483647;
    }
}
