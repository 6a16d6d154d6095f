/*
 * Checks that the server's exception types keep their message, inner exception and extra fields
 * after a BinaryFormatter round trip. RoundTrip serializes an exception into a memory stream,
 * rewinds the stream and deserializes a new instance. Each test then compares that instance with
 * the values it was built with.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Cydemex.TalroZa.Server.Common;
using Cydemex.TalroZa.Server.Common.Exceptions;
using Xunit;

namespace Cydemex.Tests.TalroZa
{
    public class ExceptionTests
    {
        private static T RoundTrip<T>(T exception) where T : Exception
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, exception);
                // The stream must be rewound because Serialize leaves the position at the end of
                // the written data, so Deserialize would start reading past it.
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }

        [Fact]
        public void ServerExceptionsSurviveSerializationWithTheirData()
        {
            var server = RoundTrip(new CydemexServerException("0¤#¤Plats¤#¤Fel¤#¤Tips¤@¤", new IOException("Disk")));
            Assert.Equal("0¤#¤Plats¤#¤Fel¤#¤Tips¤@¤", server.Message);
            Assert.Equal("Disk", Assert.IsType<IOException>(server.InnerException).Message);

            var original = new ValideringsException("KUND-17", "Namnet saknas", ValideringsExceptionType.Varning);
            var validation = RoundTrip(original);
            Assert.Equal("Namnet saknas", validation.Message);
            Assert.Equal("KUND-17", validation.Key);
            Assert.Equal(ValideringsExceptionType.Varning, validation.Type);
            // Equals is called on the deserialized copy with the instance it came from, so
            // equality must hold between two separate objects and not rest on reference identity.
            Assert.True(validation.Equals(original));

            Assert.Equal("Ingen nod svarar", RoundTrip(new NLBException("Ingen nod svarar")).Message);
        }

        [Fact]
        public void AValidationExceptionWithoutKeyGetsOneThatTravels()
        {
            var original = new ValideringsException("Ogiltigt");
            var copy = RoundTrip(original);
            // The constructor without a key still assigns one, and the copy must carry that same
            // value, compared by its string form, rather than get a new one.
            Assert.Equal(original.Key.ToString(), copy.Key.ToString());
            Assert.Equal(ValideringsExceptionType.Ospecificerad, copy.Type);
        }
    }
}
