using System;
using System.Collections.Generic;
using System.IO;
using SolriDor.Libraries.ParamGate;
using SolriDor.Libraries.ParamGate.Attributes;
using SolriDor.Libraries.ParamGate.Exceptions;
using Xunit;

namespace SolriDor.Tests
{
    public class ParamGateTests
    {
        public class Options
        {
            /// <summary>
            /// Values given without a key go here, as "in.txt" does below.
            /// </summary>
            [ExpectedParameter(IsDefault = true)]
            public string Input { get; set; }

            /// <summary>
            /// Given as -n rather than by the property name.
            /// </summary>
            [OptionalParameter(ParameterName = "n")]
            public int Count { get; set; }

            /// <summary>
            /// Properties without an attribute are still recognised by their own name; a bool is
            /// set by its key alone, without a value.
            /// </summary>
            public bool Verbose { get; set; }

            /// <summary>
            /// Arrays and lists take every value up to the next key.
            /// </summary>
            public string[] Tags { get; set; }

            public IList<string> Names { get; set; }
        }

        public class NoDefault { public string Name { get; set; } }
        /// <summary>
        /// A name with a space cannot be given as a key.
        /// </summary>
        public class InvalidName { [OptionalParameter(ParameterName = "a b")] public string Name { get; set; } }
        public class BothMarks { [ExpectedParameter, OptionalParameter] public string Name { get; set; } }
        public class TwoDefaults
        {
            [OptionalParameter(IsDefault = true)] public string First { get; set; }
            [OptionalParameter(IsDefault = true)] public string Second { get; set; }
        }
        public class MissingFile { [FilesystemParameter(VerifyExists = true)] public string Path { get; set; } }
        public class MissingDirectory { [FilesystemParameter(VerifyExists = true, IsDirectory = true)] public string Path { get; set; } }

        [Fact]
        public void FillsDefaultNamedSwitchAndListParameters()
        {
            var options = new Options();

            ParamGateHandler.ProcessArguments(
                new[] { "in.txt", "-n", "3", "-Verbose", "-Tags", "a", "b", "-Names", "x", "y", "z" }, options);

            Assert.Equal("in.txt", options.Input);
            Assert.Equal(3, options.Count);
            Assert.True(options.Verbose);
            Assert.Equal(new[] { "a", "b" }, options.Tags);
            Assert.Equal(new[] { "x", "y", "z" }, options.Names);
        }

        public static IEnumerable<object[]> ContainerErrors()
        {
            // Input is expected, so omitting it is an error even though its value would come
            // without a key.
            yield return new object[] { new Options(), new[] { "-n", "1" }, "Parameter 'Input' was expected but wasn't specified" };
            yield return new object[] { new Options(), new[] { "in", "-Foo", "x" }, "Parameter 'Foo' has been specified but is not recognised" };
            yield return new object[] { new Options(), new[] { "in", "-n", "1", "-n", "2" }, "Parameter 'n' has been specified already" };
            // "2" is a second value for the single-valued Count.
            yield return new object[] { new Options(), new[] { "in", "-n", "1", "2" }, "Cannot supply multiple values for parameter that expects only one" };
            yield return new object[] { new NoDefault(), new[] { "x" }, "Values without a key has been specified without a defined default parameter" };
            yield return new object[] { new InvalidName(), new string[0], "Parameter name 'a b' is invalid" };
            yield return new object[] { new BothMarks(), new string[0], "You may not have both Expected and Optional attributes specified" };
            yield return new object[] { new TwoDefaults(), new string[0], "You may not have more than one default parameter" };
        }

        [Theory]
        [MemberData(nameof(ContainerErrors))]
        public void RejectsArgumentsAndContainersThatBreakTheRules(object container, string[] args, string message)
        {
            var error = Assert.Throws<ParamGateException>(() => ParamGateHandler.ProcessArguments(args, container));
            Assert.Equal(message, error.Message);
        }

        [Fact]
        public void FilesystemParameterVerifiesThatThePathExists()
        {
            // A random name under the temp folder, so the path does not exist.
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

            Assert.Throws<FileNotFoundException>(() => ParamGateHandler.ProcessArguments(new[] { "-Path", missing }, new MissingFile()));
            // With IsDirectory the check looks for a directory and throws a different exception.
            Assert.Throws<DirectoryNotFoundException>(() => ParamGateHandler.ProcessArguments(new[] { "-Path", missing }, new MissingDirectory()));
        }
    }
}
