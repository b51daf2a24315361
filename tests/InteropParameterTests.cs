/*
 * Exercises AttributeCollection and ValueChangeEventArgs against an in-memory parameter rather
 * than the core. TestParameter keeps its attributes in a sorted list and serves them through both
 * walk interfaces. Both walks share one cursor that either GetFirst method resets. It counts reads
 * and user removals, so a test can tell which interface was used and how often. PlainParameter
 * forwards to it but exposes only IParameter, so the same data can be read along the other path.
 * Gain builds the four-attribute fixture the tests share.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Lornevia.CommonAndInterfaces.InteropInterfaces;
using Lornevia.CommonAndInterfaces.ManagedInterfaces;
using Xunit;

namespace Lornevia.Tests
{
    public class InteropParameterTests
    {
        /// <summary>
        /// A parameter object as the core serves it: attributes walked through IParameterDN (result 1 after the
        /// last name) and through IParameter (COMException after the last name).
        /// </summary>
        private class TestParameter : IParameterDN, IParameter, IVolatileParameterControl
        {
            /// <summary>
            /// Sorted by key, so for the Gain fixture every walk yields Maximum, Minimum, Name,
            /// Unit in that order.
            /// </summary>
            public readonly SortedList<string, object> Attributes = new SortedList<string, object>();
            /// <summary>
            /// Names whose GetAttribute_r read fails; they still show up in the name walk.
            /// </summary>
            public readonly List<string> Unreadable = new List<string>();
            public readonly List<object> Users = new List<object>();
            public int RemoveCalls;
            public int DnReads;
            public int PlainReads;
            private int _index;

            public void GetFirstAttribute_r(out string attributeName, out int result, out string additionalInfo)
            {
                _index = 0;
                GetNextAttribute_r(out attributeName, out result, out additionalInfo);
            }

            public void GetNextAttribute_r(out string attributeName, out int result, out string additionalInfo)
            {
                additionalInfo = "";
                // Past the last key the name is null and result is 1, which is this interface's
                // end-of-walk signal.
                attributeName = _index < Attributes.Count ? Attributes.Keys[_index++] : null;
                result = attributeName == null ? 1 : 0;
            }

            public void GetAttribute_r(string attributeName, out object attributeValue, out int result, out string additionalInfo)
            {
                // Counted before the readability check, so failed reads count too: the Gain walk
                // with one unreadable name gives four.
                DnReads++;
                bool readable = !Unreadable.Contains(attributeName);
                attributeValue = readable ? Attributes[attributeName] : null;
                // A nonzero result with a message marks the attribute as unreadable; the value is
                // null then.
                result = readable ? 0 : -6;
                additionalInfo = readable ? "" : "Didn't find parameter attribute, " + attributeName;
            }

            public void SetAttribute_r(string attributeName, object attributeValue, out int result, out string additionalInfo)
            {
                Attributes[attributeName] = attributeValue;
                result = 0;
                additionalInfo = "";
            }

            public void GetFirstAttribute(out string attribName)
            {
                _index = 0;
                GetNextAttribute(out attribName);
            }

            public void GetNextAttribute(out string attribName)
            {
                if (_index >= Attributes.Count)
                {
                    // IParameter has no result code, so this exception is what ends a walk on it.
                    throw new COMException("No more attributes");
                }
                attribName = Attributes.Keys[_index++];
            }

            public void GetAttribute(string attribName, out object attrib)
            {
                PlainReads++;
                // A missing name would throw from the SortedList indexer; the walk only asks for
                // names it has just returned.
                attrib = Attributes[attribName];
            }

            public void AddUser(object user)
            {
                Users.Add(user);
            }

            public void RemoveUser(object user)
            {
                // Counted even when the user is not in the list, so a second removal would show as
                // a second call.
                RemoveCalls++;
                Users.Remove(user);
            }
        }

        /// <summary>The same parameter seen only through IParameter.</summary>
        private class PlainParameter : IParameter
        {
            /// <summary>
            /// Wrapping hides the IParameterDN and IVolatileParameterControl sides, so
            /// AttributeCollection can only use the exception-ended walk.
            /// </summary>
            private readonly TestParameter _inner;

            public PlainParameter(TestParameter inner)
            {
                _inner = inner;
            }

            public void GetFirstAttribute(out string attribName) => _inner.GetFirstAttribute(out attribName);
            public void GetNextAttribute(out string attribName) => _inner.GetNextAttribute(out attribName);
            public void GetAttribute(string attribName, out object attrib) => _inner.GetAttribute(attribName, out attrib);
        }

        private static TestParameter Gain()
        {
            var parameter = new TestParameter();
            parameter.Attributes["Name"] = "Gain";
            parameter.Attributes["Minimum"] = -10.0;
            parameter.Attributes["Maximum"] = 40.0;
            parameter.Attributes["Unit"] = "dB";
            return parameter;
        }

        [Fact]
        public void AttributeCollectionWalksIParameterDNAndSkipsUnreadableAttributes()
        {
            TestParameter parameter = Gain();
            parameter.Unreadable.Add("Minimum");

            var attributes = new AttributeCollection(parameter);

            // Sorted by name; the unreadable attribute is left out but the walk goes on past it.
            Assert.Equal(new[] { "Maximum", "Name", "Unit" }, attributes.Cast<IParameterAttribute>().Select(a => a.Name));
            // Lookup by name and by position both work on the three kept attributes; position 2 is
            // Unit because Minimum was dropped.
            Assert.Equal(40.0, attributes["Maximum"].Value);
            Assert.Equal("dB", attributes[2].Value);
            Assert.False(attributes.Contains("Minimum"));
            // An object with both interfaces is read through IParameterDN only.
            Assert.Equal(4, parameter.DnReads);
            Assert.Equal(0, parameter.PlainReads);
        }

        [Fact]
        public void AttributeCollectionReadsIParameterUntilItsEndOfWalkException()
        {
            var attributes = new AttributeCollection(new PlainParameter(Gain()));

            // All four attributes arrive, so the collection stops at the exception instead of
            // passing it on.
            Assert.Equal(4, attributes.Count);
            Assert.Equal(-10.0, attributes["Minimum"].Value);
            // Minimum is at index 1 because the names are sorted.
            Assert.Equal(1, attributes.IndexOf("Minimum"));
            // An object with neither interface gives an empty collection, not an error.
            Assert.Equal(0, new AttributeCollection(new object()).Count);
        }

        [Fact]
        public void ValueChangeEventArgsIsAUserOfTheVolatileParameterUntilDisposed()
        {
            TestParameter parameter = Gain();

            var args = new ValueChangeEventArgs(12.5, 42UL, ChangeType.PCT_LOCAL, parameter);
            // Construction registers the args object itself as a user of the parameter.
            Assert.Same(args, parameter.Users.Single());
            // PCT_LOCAL is the change type that makes IsLocalChange true.
            Assert.True(args.IsLocalChange);

            // The snapshot is taken on first access and kept after the parameter changes.
            Assert.Equal("Gain", args.Attributes["Name"].Value);
            parameter.Attributes["Name"] = "Power";
            Assert.Equal("Gain", args.Attributes["Name"].Value);

            args.Dispose();
            // The second Dispose must not reach RemoveUser again, as the count of one below shows.
            args.Dispose();
            Assert.Empty(parameter.Users);
            Assert.Equal(1, parameter.RemoveCalls);
            Assert.Null(args.parameterObject);
        }
    }
}
