/*
 * Checks the converter's fallback for types that have no string converter. A nested serializable
 * object must round-trip through its text form, and text made from one type must not convert to
 * another type.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Ranorex.Core.Tests
{
    public class ValueConverterTests
    {
        // values of types without a string converter, which the converter writes in their serialized form
        [Serializable]
        public class Margins
        {
            public int Left;
            /// <summary>
            /// A list field checks that collections are carried through the text form.
            /// </summary>
            public List<string> Names;
            /// <summary>
            /// A field of another serializable class checks that the round trip also carries nested
            /// objects.
            /// </summary>
            public Offsets Inner;
        }

        [Serializable]
        public class Offsets
        {
            public double X;
        }

        [Fact]
        public void AValueWithoutAConverterIsReadBackFromItsSerializedForm()
        {
            var text = ValueConverter.ToString(new Margins { Left = 3, Names = new List<string> { "a" }, Inner = new Offsets { X = 1.5 } });

            var copy = ValueConverter.FromString<Margins>(text);

            Assert.Equal(3, copy.Left);
            Assert.Equal(new[] { "a" }, copy.Names);
            Assert.Equal(1.5, copy.Inner.X);
        }

        [Fact]
        public void TheSerializedFormOfAnotherTypeIsNotAValueOfTheTargetType()
        {
            var text = ValueConverter.ToString(new Version(1, 2));

            object result;
            // The Version text must be refused for Offsets: the call returns false and leaves the
            // out value null instead of throwing.
            Assert.False(ValueConverter.TryFromString(text, typeof(Offsets), out result));
            Assert.Null(result);
        }
    }
}
