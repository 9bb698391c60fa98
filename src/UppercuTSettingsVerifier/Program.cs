/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
public partial class project
{

	private projectProperty[] propertyField;

	/// <remarks/>
	[System.Xml.Serialization.XmlElementAttribute("property")]
	public projectProperty[] property
	{
		get
		{
			return this.propertyField;
		}
		set
		{
			this.propertyField = value;
		}
	}
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.18020")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public partial class projectProperty
{

	private string nameField;

	private string valueField;

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string name
	{
		get
		{
			return this.nameField;
		}
		set
		{
			this.nameField = value;
		}
	}

	/// <remarks/>
	[System.Xml.Serialization.XmlAttributeAttribute()]
	public string value
	{
		get
		{
			return this.valueField;
		}
		set
		{
			this.valueField = value;
		}
	}
}

namespace UppercuTSettingsVerifier
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Xml;
	using System.Xml.Serialization;

	class Program
	{
		static void Main(string[] args)
		{
			#region Parameter Checking

			if (args == null)
			{
				throw new ArgumentNullException("args");
			}

			if (args.Length < 1)
			{
				throw new Exception("Directory to check not present in arguments!");
			}

			if (args.Length != 1)
			{
				throw new Exception("Only one directory can be checked!");
			}

			#endregion

			 var directoryToCheck = args[0];
			
		    var filesToCheck = Directory.GetFiles(directoryToCheck, "*.settings");

		    if (filesToCheck.Length <= 0)
			{
				throw new Exception("No .settings files found");
			}

			if (filesToCheck.Length == 1)
			{
				Console.WriteLine("Only one settings file present, no discrepancies possible.");
				return;
			}

			var propertyNameLists = new Dictionary<string, List<string>>();

			XmlSerializer deserializer = new XmlSerializer(typeof(project));

			foreach(string file in filesToCheck)
			{
				Console.WriteLine(string.Format("INFO: Parsing {0}", file));

				project loadedProject = deserializer.Deserialize(new StringReader(File.ReadAllText(file))) as project;
				var listOfPropertyNames = loadedProject.property.Select(x => x.name).OrderBy(x => x).ToList();
				
				propertyNameLists.Add(file, listOfPropertyNames);
			}

			var fileWithDuplicateValues = propertyNameLists.Where(filesWithContent => filesWithContent.Value.Count() != filesWithContent.Value.Distinct().Count());
			if (fileWithDuplicateValues.Any())
			{
				throw new Exception(string.Format("File {0} contains duplicate values", fileWithDuplicateValues.First().Key));
			}
				
			KeyValuePair<string, List<string>> templateFile = propertyNameLists.First();
			var templatePropertyNames = templateFile.Value;
			var templateFileName = propertyNameLists.First().Key;

			Console.WriteLine(string.Format("INFO: Taking file {0} as reference", templateFileName));
			
			var isOk = true;

			foreach (var file in filesToCheck.Skip(1))
			{
				var fileProperties = propertyNameLists[file];
				
				//First run normal
				foreach (var prop in templatePropertyNames.Except(fileProperties))
				{
					isOk = false;
					Console.WriteLine(string.Format("ERROR: {0} only exists in {1} and not in {2}", prop, templateFileName, file));	
				}

				//Then do the other way around
				foreach (var prop in fileProperties.Except(templatePropertyNames))
				{
					isOk = false;
					Console.WriteLine(string.Format("ERROR: {0} only exists in {1} and not in {2}", prop, file, templateFileName));
				}
			}

			if (isOk)
			{
				Console.WriteLine("INFO: All the property names are present everywhere");
			}
			else
			{
				Console.WriteLine("Not all is well!");
				Environment.Exit(1);
			}
		}
	}
}
