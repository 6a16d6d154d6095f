using System;
using System.Collections.Generic;
using System.Linq;

namespace Cydemex.TalroZa.Common.Remoting
{
    /// <summary>
    ///     Utgör en bas för alla Connectors, ska ev vidareutvecklas med dessutom handet med tunnling i SSL etc (Vi kan ev använda konceptet med en PipeBuilder här)
    /// </summary>
    public abstract class BaseConnector : MarshalByRefObject, IConnector
    {
        #region IConnector members
        /// <summary>
        ///     De typer som får skapas upp via denna connector
        /// </summary>
        public abstract IEnumerable<Type> CreatableTypes
        {
            get;
        }
        /// <summary>
        ///     Ska bestämma hur vi skapar upp <see cref="RemotableBase"/> med nya leasetider på serversidan 
        /// </summary>
        public abstract void SuggestServerSideMinimumLeaseTime(TimeSpan m_LeaseTime, TimeSpan m_SponsorshipTimeout, TimeSpan m_RenewOnCallTime);
        #endregion

        
        /// <summary>
        ///     Implementeras av klasser som behöver autentifiering innan de används, som t.ex <see cref="CydemexConnector"/> och <see cref="CydemexConnector1"/>
        /// </summary>
        public virtual bool RequiresAuthentication
        {
            get { return false; }
        }
        /// <summary>
        ///     Autentiserar mot serversidan
        /// </summary>
        /// <param name="SecretWord"> Hemliga ordet, från TalroZa-systemtabellen Dokumentlistning.GlobalInfoString etc </param>
        /// <param name="Password"> Lösenordet, från TalroZa-systemtabellen Dokumentlistning.GlobalInfoString etc </param>
        /// <param name="InTalroZaSystemhantering"> False om programmet som autentiserar inte kommer ifrån TalroZa-systemhamterarprogrammet </param>
        public virtual void DoAuthenticate(string SecretWord, string Password, bool InTalroZaSystemhantering)
        {
            // Any connector that does not override this throws NotImplementedException when
            // authentication is attempted.
            throw new NotImplementedException("Detta ska implementeras av ConfigurationManagerConnector, ingen annan");
        }
        /// <summary>
        ///     Ska returnera TRUE  om koppligen är authentiserad. Måste alltid implementeras med detta fall, alltid som övre fall i AD-för-kopplingarna som har
        ///     RequiresAuthentication = TRUE
        /// </summary>
        public virtual bool IsAuthenticated
        {
            get { return false; }
        }

        /// <summary>
        ///     Validerar detta med RequiresAuthentication och IsAuthenticated,  IConnectorCreatable etc.
        /// </summary>
        protected void ValidateIsOkToInstanciate<T>() where T : IConnectorCreatable, new()
        {
            // With RequiresAuthentication false, IsAuthenticated is never consulted. Both default
            // to false, so the base class never demands authentication. Otherwise an
            // unauthenticated connector throws ArgumentException here.
            if ( !RequiresAuthentication || (RequiresAuthentication && this.IsAuthenticated) )
            { //## Allt OK ##
                if ( typeof(IConnectorCreatable).IsAssignableFrom( typeof(T) ) ) 
                {
                    // Types are compared exactly, so T itself must be listed in CreatableTypes. A
                    // subclass of a listed type does not count.
                    if (this.CreatableTypes.Where(s => s == typeof(T) ).Any())
                        return;
                    throw new System.ArgumentException("Typen " + typeof(T).ToString() + " får inte skapas via denna connector");
                }
                else
                    throw new System.ArgumentException("Du måste instansiera en subklass till IConnectorCreatable");
            }
            else
                throw new System.ArgumentException("Det går inte att skapa objekt förrän objektaccessen är autentiserad ");
        }
        /// <summary>
        ///     Skapar upp nya objekt av typen <paramref name="T"/> på serversidan. Detta fungerar enbart med sådana objekt som 
        ///     har en parameterlös konstruktor
        /// </summary>
        public virtual T Create<T>() where T : IConnectorCreatable, new()
        {
            // Runs before construction, so the authentication check comes before any server-side
            // object exists.
            ValidateIsOkToInstanciate<T>();

            T Result = default(T);
            Result = new T();
            return Result;
        }
        /// <summary>
        ///     Skapar upp nya objekt med av typen <paramref name="T"/> med parametern <paramref name="reference"/> på serversidan. Fungerar med de klasser som saknar parameterlösa konstruktorn,
        ///     eller som vill ha flera parametrar vid instansiering.
        /// </summary>
        /// <param name="reference">
        ///     Denna parameter skickar vidare den nya instansens konstruktorparametrarna på serversidan
        /// </param>
        public virtual T Create<T>(object reference) where T : IConnectorCreatable, new()
        {
            ValidateIsOkToInstanciate<T>();

            Type _Temp = typeof(T);
            T Result = default(T);
            //== Steg 2: Steg 2 jobbar med funktionen att skapa upp objekt med sina egna parametrar/argument
            foreach (System.Reflection.ConstructorInfo i in _Temp.GetConstructors()) 
            {
                // Only public constructors with exactly one parameter are considered, and the
                // first whose parameter type accepts reference wins. GetConstructors has no
                // guaranteed order, so overlapping overloads such as object and string make the
                // choice unpredictable.
                System.Reflection.ParameterInfo[] Params = i.GetParameters();

                if (Params.Length == 1)
                {
                    Type Param = Params[0].ParameterType;
                    // IsInstanceOfType is false for null, so a null reference matches no
                    // constructor.
                    if (Param.IsInstanceOfType(reference))
                    {
                        // An exception thrown inside the constructor arrives wrapped in
                        // TargetInvocationException.
                        Result = (T)i.Invoke(new object[] { reference });
                        return Result;
                    }
                }
            }
            throw new ArgumentException("Instans av typen "+_Temp.ToString()+" med parametern av typen "+ (reference == null ? "null" : reference.GetType().ToString()) + Environment.NewLine + "kunde inte skapas av CydemexServerConnector!");
        }

        /// <summary>
        ///     Accessmetoden, skall innehålla en access till Det lätta att se om connectorn fungerade som den skulle.
        /// </summary>
        /// <returns>
        ///     True om allt fungerade som det skulle,  annars ska denna ha throw:n exceptions från modul-kopplingen eller AppProxyn(baseclasses).
        ///     Skulle return värdet false uppkomma är detta pga Remoteobjektet implementetation.(Classen som implementerar TalroZa.Common.Remoting.RemoteBase)
        /// </returns>
        public virtual bool IsAlive()
        {
            // The base always answers true. A call that returns at all shows the remote object was
            // reached.
            return true; //Dummy implementation
        }
    }
}
