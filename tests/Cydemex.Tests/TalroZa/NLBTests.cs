/*
 * Exercises NLB, which picks one of its servers for each AquireProxy call, passes it to the
 * supplied connect delegate and reacts when the delegate throws. Node is a fake server whose Fails
 * flag makes Connect throw. Connect records every server name it is handed in tried, so the tests
 * can check the order in which servers were attempted. The fields a and b start fresh for each
 * test because xUnit builds a new instance of the class per test.
 */
using System;
using System.Collections.Generic;
using Cydemex.TalroZa.NLB;
using Xunit;

namespace Cydemex.Tests.TalroZa
{
    public class NLBTests
    {
        class Node : INLBServer
        {
            public string Name;
            public bool Fails;
            public bool Active { get; set; } = true;
            public override string ToString() { return Name; }
        }

        readonly Node a = new Node { Name = "a" }, b = new Node { Name = "b" };
        readonly List<string> tried = new List<string>();

        string Connect(Node node)
        {
            tried.Add(node.Name);
            if (node.Fails)
                throw new InvalidOperationException("nere: " + node.Name);
            return node.Name;
        }

        [Fact]
        public void FailsOverToTheOtherServerAndLeavesTheFailedOneOut()
        {
            a.Fails = true;
            // With no affinity the first call tries a, which throws, and then fails over to b.
            var nlb = new NLB<string, Node>(AffinityOption.NoAffinity, new[] { a, b });

            Assert.Equal("b", nlb.AquireProxy<string>(Connect, "s1"));
            Assert.Equal("b", nlb.AquireProxy<string>(Connect, "s2"));
            Assert.Equal("b", nlb.AquireProxy<string>(Connect, "s3"));
            // The single a at the front shows that the failed server is left out on every later
            // call, so tried reads a, b, b, b.
            Assert.Equal(new[] { "a", "b", "b", "b" }, tried);
        }

        [Fact]
        public void SessionAffinityKeepsAKeyOnItsServerUntilItFails()
        {
            var nlb = new NLB<string, Node>(AffinityOption.SessionAffinity, new[] { a, b });

            // Under session affinity, x binds to a and y to b on their first calls, and later
            // calls with x keep going to a instead of alternating.
            Assert.Equal("a", nlb.AquireProxy<string>(Connect, "x"));
            Assert.Equal("b", nlb.AquireProxy<string>(Connect, "y"));
            Assert.Equal("a", nlb.AquireProxy<string>(Connect, "x"));
            Assert.Equal("a", nlb.AquireProxy<string>(Connect, "x"));

            // A bound session is not retried elsewhere; its next call picks a new server.
            a.Fails = true;
            Assert.Throws<InvalidOperationException>(() => nlb.AquireProxy<string>(Connect, "x"));
            // The same key now succeeds on b while a still fails.
            Assert.Equal("b", nlb.AquireProxy<string>(Connect, "x"));

            // UnBindSession drops the binding for y, so the next y call is placed anew, and here
            // it lands on b.
            nlb.UnBindSession("y");
            Assert.Equal("b", nlb.AquireProxy<string>(Connect, "y"));
        }

        [Fact]
        public void InactiveServersAreSkippedAndInvalidatedOnesTriedWhenNoneIsLeft()
        {
            // Only active servers are picked: with a inactive both calls go to b, and once b is
            // inactive too the call throws exactly Exception, since Assert.Throws checks the exact
            // type.
            a.Active = false;
            var nlb = new NLB<string, Node>(AffinityOption.NoAffinity, new[] { a, b });
            Assert.Equal("b", nlb.AquireProxy<string>(Connect, "s"));
            Assert.Equal("b", nlb.AquireProxy<string>(Connect, "s"));
            b.Active = false;
            Assert.Throws<Exception>(() => nlb.AquireProxy<string>(Connect, "s"));

            a.Active = b.Active = true;
            // When every active server fails, the connect delegate's own exception type surfaces.
            // The failed servers are tried again once they stop failing, so either one may answer.
            a.Fails = b.Fails = true;
            Assert.Throws<InvalidOperationException>(() => nlb.AquireProxy<string>(Connect, "s"));
            a.Fails = b.Fails = false;
            Assert.Contains(nlb.AquireProxy<string>(Connect, "s"), new[] { "a", "b" });

            // An NLB cannot be built with an empty server list.
            Assert.Throws<Exception>(() => new NLB<string, Node>(AffinityOption.NoAffinity, new Node[0]));
        }
    }
}
