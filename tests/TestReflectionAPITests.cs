/*
 * Tests that TestReflectionAPI, given an assembly path and an output folder, writes
 * CustomInfoXML.xml describing classes, parents and properties, and that a non-assembly file
 * instead sets the process exit code to 1 and writes no XML. Shape and Box are the sample types it
 * reads.
 */
namespace MyReflection.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using Xunit;

    public class Shape
    {
        public int Sides { get; set; }
        public string Label { get; set; }
    }

    public class Box : Shape
    {
        public MemoryStream Content { get; set; }
    }

    public class TestReflectionAPITests
    {
        /// <summary>
        /// Each test gets its own new temp folder, ending in a separator so file names can simply
        /// be appended.
        /// </summary>
        static string NewFolder() =>
            Directory.CreateTempSubdirectory().FullName + Path.DirectorySeparatorChar;

        [Fact]
        public void DescribesClassesAndPropertiesOfAnAssembly()
        {
            string folder = NewFolder();
            new TestReflectionAPI(typeof(Box).Assembly.Location, folder);
            var doc = new XmlDocument();
            doc.Load(folder + "CustomInfoXML.xml");

            Assert.Equal("TestReflectionAPI.Tests", doc.DocumentElement.GetAttribute("name"));
            // The XPath finds the type by its simple name under the root element.
            var box = (XmlElement)doc.SelectSingleNode("/assembly/object[@name='Box']");
            Assert.Equal("MyReflection.Tests", box.GetAttribute("namespace"));
            Assert.Equal("MyReflection.Tests.Shape", box.GetAttribute("parent"));
            var shape = (XmlElement)doc.SelectSingleNode("/assembly/object[@name='Shape']");
            Assert.Equal("System.Object", shape.GetAttribute("parent"));
            Assert.NotNull(box.SelectSingleNode("tables"));

            // Each property is flattened to name|type|declaringtype|basetype and sorted, so the
            // check does not depend on the order the XML lists properties in.
            var attributes = box.SelectNodes("attributes/attribute").Cast<XmlElement>()
                .Select(a => string.Join("|", a.GetAttribute("name"), a.GetAttribute("type"),
                    a.GetAttribute("declaringtype"), a.GetAttribute("basetype")))
                .OrderBy(s => s);
            Assert.Equal(new[]
            {
                "Content|System.IO.MemoryStream|MyReflection.Tests.Box|System.MarshalByRefObject",
                "Label|System.String|MyReflection.Tests.Shape|System.String",
                "Sides|System.Int32|MyReflection.Tests.Shape|",
            }, attributes);
        }

        [Fact]
        public void ReportsAFileThatIsNoAssemblyWithoutWritingOne()
        {
            string folder = NewFolder();
            File.WriteAllText(folder + "notes.dll", "plain text");
            new TestReflectionAPI(folder + "notes.dll", folder);
            // The exit code is read, then reset before asserting, so a failing assert still leaves
            // 0 for the rest of the test process.
            int exitCode = Environment.ExitCode;
            Environment.ExitCode = 0;
            Assert.Equal(1, exitCode);
            Assert.False(File.Exists(folder + "CustomInfoXML.xml"));
        }
    }
}
