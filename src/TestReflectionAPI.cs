/*
 * Loads an assembly from a path by reflection and writes an indented UTF-8 XML file describing
 * each of its classes, with their public properties. Main passes the assembly path and an output
 * prefix to the constructor, which does all the work. isSubclass decides whether a parent
 * attribute is written. On an exception inside the try, the error is printed, the output file
 * deleted and the exit code set to 1.
 */
namespace MyReflection{
    using System;
    using System.Text;
    using System.Reflection;
	using System.Xml;
    public class TestReflectionAPI
    {
		public TestReflectionAPI(string strPath, string destPath)
		{
			Type[] myTypes;
			Assembly myAssembly;
            // destPath is joined without a separator, so "out/" gives "out/CustomInfoXML.xml" but
            // "out" gives "outCustomInfoXML.xml".
            string strOutput = destPath + "CustomInfoXML.xml";
			XmlTextWriter xtw = new XmlTextWriter(strOutput, System.Text.Encoding.UTF8);
            xtw.Formatting = Formatting.Indented;
            try
			{
				myAssembly = Assembly.LoadFrom(strPath);
                xtw.WriteStartElement("assembly");
				//assembly name
				string strAssemblyName = myAssembly.GetName().ToString().Substring(0, myAssembly.FullName.IndexOf(","));              
                xtw.WriteAttributeString("name", strAssemblyName);
				myTypes = myAssembly.GetTypes();
				foreach(Type myType in myTypes)
				{ 
					// Only classes are written; interfaces, structs and enums are skipped.
					if(myType.IsClass)
					{
                        xtw.WriteStartElement("object");
                        xtw.WriteAttributeString("name", myType.Name);
                        xtw.WriteAttributeString("namespace", myType.Namespace);
						// This holds for every class but System.Object, so a class deriving
						// directly from it gets parent "System.Object".
						if(isSubclass(myType))
						{
                            xtw.WriteAttributeString("parent", myType.BaseType.ToString());
						}
						//table of each object 
                        xtw.WriteStartElement("tables");
                        xtw.WriteEndElement();
						//attributes of the persistence class
                        xtw.WriteStartElement("attributes");
						PropertyInfo[] myproperties = myType.GetProperties();
						foreach(PropertyInfo mypropertyInfo in myproperties)
						{
							//the start element
							xtw.WriteStartElement("attribute");
							xtw.WriteAttributeString("name", mypropertyInfo.Name);
							xtw.WriteAttributeString("type", mypropertyInfo.PropertyType.ToString());
							xtw.WriteAttributeString("declaringtype", mypropertyInfo.DeclaringType.ToString());
							string myBaseType = "";
							Type baseType = mypropertyInfo.PropertyType;
						    //for predefined data type, make no sense
                            if (!baseType.IsPrimitive) 
							{
								// Climbs to the ancestor just below System.Object:
								// ArgumentNullException gives "System.Exception", string gives
								// "System.String", and a primitive gives an empty basetype.
								while(baseType.BaseType != null)
								{
									if(baseType.BaseType.ToString() != "System.Object"){
										baseType = baseType.BaseType;
									}else
										break;
								}
								myBaseType = baseType.ToString();
							}
							xtw.WriteAttributeString("basetype", myBaseType);
							xtw.WriteEndElement();
						}
                        xtw.WriteEndElement();
                        // Closes the object element opened for this class.
                        xtw.WriteEndElement();
					}
				}
            }
            catch (Exception ex) 
			{
                System.Console.WriteLine(ex.ToString());
                // A partial or empty file is not left behind, and the exit code reports the failure.
                xtw.Close();
                System.IO.File.Delete(strOutput);
                Environment.ExitCode = 1;
			}				
            myTypes = null;
            myAssembly = null;
            xtw.Close();
			return;
		}

        public bool isSubclass(Type t) 
		{
			Type superType = t.BaseType;
			if(superType != null)
			{
				return true;
			}
			return false;
		}
		public static void Main(string[] args)
		{
			new TestReflectionAPI(args[0], args[1]);
		}
    }
}
