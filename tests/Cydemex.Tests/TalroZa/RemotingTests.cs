/*
 * Tests the connector and remoting helpers. A BaseConnector subclass lists the types it may
 * create, and if it requires authentication it refuses to create them until it reports being
 * authenticated. Create picks the constructor that matches the given arguments. Nod derives from
 * ReleasableMarshalByRefObject and is used to check that ReleaseReferences clears reference-type
 * fields, follows linked objects only when asked, marks the objects it visits, and works through a
 * cross-domain proxy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting;
using Cydemex.TalroZa.Common.Remoting;
using Cydemex.TalroZa.Server.CommonClasses;
using Xunit;

namespace Cydemex.Tests.TalroZa
{
    public class RemotingTests
    {
        public class Kund : IConnectorCreatable
        {
            public string Namn = "ny";
            public Kund() { }
            public Kund(string namn) { Namn = namn; }
            public void SetConnector(IConnector connector) { }
        }

        public class Leverantor : IConnectorCreatable
        {
            public void SetConnector(IConnector connector) { }
        }

        public class KundConnector : BaseConnector
        {
            private bool authenticated;
            public override IEnumerable<Type> CreatableTypes { get { yield return typeof(Kund); } }
            public override void SuggestServerSideMinimumLeaseTime(TimeSpan a, TimeSpan b, TimeSpan c) { }
            public override bool RequiresAuthentication { get { return true; } }
            public override bool IsAuthenticated { get { return authenticated; } }
            public override void DoAuthenticate(string secretWord, string password, bool inSystemhantering)
            {
                // Only one fixed password counts as valid, and each call overwrites the flag, so a
                // wrong password after a right one would block creation again.
                authenticated = password == "rätt";
            }
        }

        /// <summary>
        /// OpenConnector keeps the base defaults for authentication; the tests show these need no
        /// login and make DoAuthenticate throw NotImplementedException.
        /// </summary>
        public class OpenConnector : BaseConnector
        {
            public override IEnumerable<Type> CreatableTypes { get { yield return typeof(Kund); } }
            public override void SuggestServerSideMinimumLeaseTime(TimeSpan a, TimeSpan b, TimeSpan c) { }
        }

        /// <summary>
        /// Nod has a link to another Nod, a string and an int, so the tests can see which kinds of
        /// fields ReleaseReferences clears.
        /// </summary>
        public class Nod : ReleasableMarshalByRefObject
        {
            public Nod Barn;
            public string Namn = "nod";
            public int Nummer = 7;
            /// <summary>
            /// Kedja links both ways and forms a cycle, so the tests can check that a recursive
            /// release still ends and reaches the other node.
            /// </summary>
            public Nod Kedja(Nod barn) { Barn = barn; barn.Barn = this; return this; }
            public bool HarBarn { get { return Barn != null; } }
        }

        [Fact]
        public void ConnectorCreatesObjectsOnlyAfterAuthentication()
        {
            var connector = new KundConnector();
            // Before any DoAuthenticate call the connector is unauthenticated, so Create throws
            // ArgumentException, and it does the same after a wrong password.
            Assert.Throws<ArgumentException>(() => connector.Create<Kund>());

            connector.DoAuthenticate("ord", "fel", false);
            Assert.Throws<ArgumentException>(() => connector.Create<Kund>("Anna"));

            connector.DoAuthenticate("ord", "rätt", false);
            // Create without arguments uses the parameterless constructor, and Create with a
            // string uses Kund(string).
            Assert.Equal("ny", connector.Create<Kund>().Namn);
            Assert.Equal("Anna", connector.Create<Kund>("Anna").Namn);
        }

        [Fact]
        public void ConnectorRulesWithoutAuthenticationAndWithoutAMatchingConstructor()
        {
            var open = new OpenConnector();
            Assert.Equal("ny", open.Create<Kund>().Namn);
            // No constructor of Kund takes an int, so Create with 42 throws ArgumentException.
            Assert.Throws<ArgumentException>(() => open.Create<Kund>(42));
            // Only the types the connector lists may be created.
            Assert.Throws<ArgumentException>(() => open.Create<Leverantor>());
            Assert.Throws<NotImplementedException>(() => open.DoAuthenticate("ord", "lösen", false));
        }

        [Fact]
        public void ReleasableObjectsAreReachedThroughAProxyAndReleaseTheirGraph()
        {
            // The second domain uses the test assembly's folder as its base, so it can load the
            // assembly that defines Nod.
            var setup = new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(Nod).Assembly.Location) };
            AppDomain server = AppDomain.CreateDomain("server", null, setup);
            try
            {
                // Creating Nod in the other domain and unwrapping it yields a transparent proxy,
                // because Nod is marshal-by-reference.
                var remote = (Nod)server.CreateInstanceAndUnwrap(typeof(Nod).Assembly.FullName, typeof(Nod).FullName);
                Assert.True(RemotingServices.IsTransparentProxy(remote));
                var local = new Nod();
                // local is marshal-by-reference too, so the remote Kedja links the two objects
                // across the domain boundary.
                Assert.True(remote.Kedja(local).HarBarn);

                // The recursive release runs on the server-side object, yet it reaches local
                // through the link and clears its Barn as well.
                remote.ReleaseReferences(true);
                Assert.False(remote.HarBarn);
                Assert.Null(local.Barn);
                Assert.True(remote.ReleaseVisited);
            }
            finally
            {
                AppDomain.Unload(server);
            }
        }

        [Fact]
        public void ReleaseClearsReferenceFieldsOnceAndOnlyFollowsChildrenWhenRecursive()
        {
            var parent = new Nod();
            var child = new Nod();
            var grandChild = new Nod();
            parent.Barn = child;
            child.Barn = grandChild;

            // A non-recursive release clears parent's own reference fields, both the Nod link and
            // the string. It leaves the int and the child's own link untouched.
            parent.ReleaseReferences(false);
            Assert.Null(parent.Barn);
            Assert.Null(parent.Namn);
            Assert.Equal(7, parent.Nummer);
            Assert.Same(grandChild, child.Barn);

            var a = new Nod();
            var b = new Nod();
            a.Kedja(b);
            // A recursive release through the two-way link clears b as well and marks it visited.
            a.ReleaseReferences(true);
            Assert.Null(b.Barn);
            Assert.Null(b.Namn);
            Assert.True(b.ReleaseVisited);

            parent.Namn = "igen";
            // parent was already released, so a second recursive release leaves the newly set Namn
            // alone; each object is released only once.
            parent.ReleaseReferences(true);
            Assert.Equal("igen", parent.Namn);
        }
    }
}
