using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Collections.Specialized;
namespace JalveNix
{
	/// <summary>
	/// Summary of settings
	/// </summary>
	public class Settings 
	{
		#region Settings Access 
		
		/// <summary>
		/// Settings collection
		/// </summary>
		static NameValueCollection m_settings;
		/// <summary>
		/// Path to settings file.
		/// </summary>
		static string m_settingsPath;
		/// <summary>
		/// Static constructor that will initiaze the settings variables.
		/// </summary>
		static Settings()
		{
			//* *  Settings* *
			//* * open the file that contains the key-value pairs
			m_settingsPath=System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			// The settings file always sits in the program directory, so the working directory has
			// no effect on which file is used.
			m_settingsPath+="\\Settings.xml";
			m_settings= new NameValueCollection();
			if (System.IO.File.Exists(m_settingsPath))
			{
				XmlDocument xmlDoc = new XmlDocument();
				// Any load or parse failure, including an add element without a key or value
				// attribute, is swallowed, leaving the settings that were added before the failure
				// and defaults for the rest.
				try
				{
					xmlDoc.Load(m_settingsPath);
					XmlElement xmlSettings = xmlDoc.DocumentElement;
					if(xmlSettings.ChildNodes.Count>0)
					{
						// Only the first child of the root element is read, matching the
						// configuration/appSettings/add layout that Update writes; any later
						// children of the root are ignored.
						XmlNodeList xmlChildNodes=xmlSettings.ChildNodes.Item(0).ChildNodes;
						for(int i=0;i<xmlChildNodes.Count;i++)
						{
							// Add on a duplicate key keeps both values, and Get then returns them
							// joined by commas, so a file with a repeated key reads back as one
							// combined value.
							m_settings.Add(xmlChildNodes.Item(i).Attributes["key"].Value,xmlChildNodes.Item(i).Attributes["value"].Value);
						}
					}
				}
				catch
				{}
			}
			//* * Temperature* *
			gotCurrentTemperatureUnits = false;
			//* * Thickness* *
			gotCurrentThicknessUnits = false;
		}

		/// <summary>
		/// Checks if a key in the settings is null.
		/// Use this before trying to get a value from the settings.
		/// </summary>
		/// <param name="key">Key of setting to test</param>
		/// <returns>True if the setting is null, false otherwise</returns>
		public static bool IsNull(string key)
		{
			return(m_settings.Get(key)==null);
		}

		/// <summary>
		/// Get the value of a setting
		/// Use only after IsNull(key)
		/// </summary>
		/// <param name="key">Key whose value is to be retrieved</param>
		/// <returns>The value of the key</returns>
		public static string GetValue(string key)
		{
			// An absent key reads as an empty string, so callers that must tell absent from empty
			// have to call IsNull first.
			if(m_settings.Get(key)!=null)
			{	
				return m_settings.Get(key);
			}
			return "";
		}

		/// <summary>
		/// Sets the value of a setting
		/// </summary>
		/// <param name="key">Name of setting</param>
		/// <param name="value">New value of setting</param>
		public static void SetValue(string key, string value)
		{
			// Set replaces every value already held under the key, so a key loaded twice from the
			// file collapses to one value here.
			m_settings.Set(key,value);
		}

		/// <summary>
		/// Write all the settings to a file.
		/// </summary>
		public static void Update()
		{
			// The file is rewritten from scratch on every call, so keys in the file that were
			// never loaded into the collection are lost.
			XmlTextWriter textWriter= new XmlTextWriter(m_settingsPath,System.Text.Encoding.UTF8);
			//* * Header * *
			textWriter.WriteStartDocument();
			textWriter.WriteStartElement("configuration");
			textWriter.WriteStartElement("appSettings");
			//* * Write out each setting * *
			for(int i=0;i<m_settings.Count;i++)
			{
				textWriter.WriteStartElement("add"); 
				textWriter.WriteStartAttribute("key", String.Empty);
				textWriter.WriteString(m_settings.GetKey(i));
				textWriter.WriteEndAttribute();
				textWriter.WriteStartAttribute("value", String.Empty);
				textWriter.WriteString(m_settings.Get(i));
				textWriter.WriteEndAttribute();
				textWriter.WriteEndElement();
			}
			//* * Tail * *
			textWriter.WriteEndElement();
			// This second close ends the configuration root opened with appSettings above, so the
			// nesting matches what the constructor reads back.
			textWriter.WriteEndElement();
			//* * Close XML Text Writer * *
			textWriter.Close();
		}
		#endregion

		#region Instrument gauge name Setting
		//* * Instrument gauge name setting
		/// <summary>
		/// Gets or sets the name of the instrument.
		/// </summary>
		public static string GaugeName
		{	
			get
			{
				return GetValue("GaugeName");
			}
			set
			{
				SetValue("GaugeName",value);
			}
		}
		#endregion

		#region Thickness units Settings
		//* * Thickness units* *
		/// <summary>
		/// Checks if we've read the CurrentThicknessUnits from the xml settings already.
		/// </summary>
		static bool gotCurrentThicknessUnits;
		/// <summary>
		/// Holds the value of the CurrentThicknessUnits 
		/// whether it came from the xml settings file or from a Set operation.
		/// </summary>
		static ClassBatch.BatchUnits currentThicknessUnits;
		/// <summary>
		/// Gets or sets the thickness units in use (micron or mils).
		/// </summary>
		public static ClassBatch.BatchUnits CurrentThicknessUnits
		{
			get
			{
				//* * Have we read the value from the xml settings already* *
				if(!gotCurrentThicknessUnits)
				{
					// The flag is raised before the file value is parsed, so if the conversion
					// throws, later reads return the default-initialized field instead of
					// retrying.
					gotCurrentThicknessUnits=true;
					//* * is the value even in the settings* *
					if(Settings.IsNull("CurrentThicknessUnits"))
					{
						//* * no, set to default value * *
						currentThicknessUnits=ClassBatch.BatchUnits.Microns;
					}
					else
					{
						//* * get it from the settings file* *
						currentThicknessUnits=(ClassBatch.BatchUnits)Convert.ToInt16(Settings.GetValue("CurrentThicknessUnits"));
					}
				}
				return currentThicknessUnits;
			}
			set
			{
				currentThicknessUnits=value;
				//* * make sure the Get won't erase this value * *
				gotCurrentThicknessUnits=true;
				// Writing the number rather than the name keeps this symmetric with the
				// Convert.ToInt16 read above.
				Settings.SetValue("CurrentThicknessUnits",((short)value).ToString());
			}
		}
		#endregion

		#region Temperature  units Settings

		//* * temperature units* *
		/// <summary>
		/// Checks if we've read the currentTemperatureUnits from the xml settings already.
		/// </summary>
		static bool gotCurrentTemperatureUnits;
		/// <summary>
		/// Holds the value of the currentTemperatureUnits 
		/// whether it came from the xml settings file or from a Set operation.
		/// </summary>
		static ClassBatch.BatchUnits currentTemperatureUnits;
		/// <summary>
		/// Gets or sets the temperature units in use (celcius or fahrenheit).
		/// </summary>
		public static ClassBatch.BatchUnits CurrentTemperatureUnits
		{
			get
			{
				//* * Have we read the value from the xml settings already* *
				if(!gotCurrentTemperatureUnits)
				{
					// As for thickness, the flag is raised first, so a failed conversion is not
					// retried on the next read.
					gotCurrentTemperatureUnits=true;
					//* * is the value even in the settings* *
					if(Settings.IsNull("CurrentTemperatureUnits"))
					{
						//* * no, set to default value * *
						currentTemperatureUnits=ClassBatch.BatchUnits.Celsius;
					}
					else
					{
						//* * get it from the settings file* *
						currentTemperatureUnits=(ClassBatch.BatchUnits)Convert.ToInt16(Settings.GetValue("CurrentTemperatureUnits"));
					}
				}
				return currentTemperatureUnits;
			}
			set
			{
				currentTemperatureUnits=value;
				//* * make sure the Get won't erase this value* *
				gotCurrentTemperatureUnits=true;
				// Stored as a short number, the same format the getter parses with
				// Convert.ToInt16.
				Settings.SetValue("CurrentTemperatureUnits",((short)value).ToString());
			}
		}
		#endregion

		/// <summary>
		/// Gets or sets if we should open a connection to the gauge on startup.
		/// </summary>
		public static bool ConnectOnStartup
		{	
			get
			{
				if(IsNull("ConnectOnStartup"))
				{
					return false;
				}
				// Convert.ToBoolean accepts only True or False in any case; other text throws
				// instead of falling back to false.
				return Convert.ToBoolean(GetValue("ConnectOnStartup"));
			}
			set
			{
				// bool.ToString writes True or False, which the getter parses back.
				SetValue("ConnectOnStartup",value.ToString());
			}
		}

		#region StoragePath Settings

		//* * StoragePath* *
		/// <summary>
		/// Gets or sets where to store the saved batches.
		/// </summary>
		public static string StoragePath
		{	
			get
			{
				//* * Is the setting in the Settings.xml file* *
				if(IsNull("StoragePath"))
				{
					//* * no, it's not, set to default value * *
					SetValue("StoragePath",ClassFolder.GetMyDocuments()+"\\My Coatings");
				}
				//* * get the value * *
				return GetValue("StoragePath");
			}
			set
			{
				SetValue("StoragePath",value);
			}
		}
		#endregion

		/// <summary>
		/// Gets or sets the email client type name.
		/// </summary>
		public static string EmailClientTypeName
		{	
			get
			{
				if(IsNull("EmailClientTypeName"))
				{
					// Reading the property stores this default in the collection, so the next
					// Update writes it to the file.
					SetValue("EmailClientTypeName","ActiveSync");
				}
				return GetValue("EmailClientTypeName");
			}
			set
			{
				SetValue("EmailClientTypeName",value);
			}
		}
		
		/// <summary>
		/// Gets the application path.
		/// </summary>
		public static string ApplicationPath
		{
			get
			{
				// * * use the exe path just in case the working directory is different* *
				return System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
			}
		}

		/// <summary>
		/// Makes an XML file name with path associated with a batch id.
		/// </summary>
		/// <param name="batchID">The batch id.</param>
		/// <returns>Mangled name.</returns>
		public static  string BatchToFileName(string batchID)
		{

			// No separator check is made, so a StoragePath ending in a backslash gives a doubled
			// one; a batch id of abc gives StoragePath\abc.emb.
			return StoragePath+"\\"+batchID+ClassBatch.Extension;
		}

		/// <summary>
		/// Makes an image JPG file name with path associated with a batch id.
		/// </summary>
		/// <param name="batchID">The batch id.</param>
		/// <returns>Mangled name.</returns>
		public static string BatchToImageFileName(string batchID)
		{
			// Batch photos share the batch file's base name, so renaming a batch id must rename
			// both files.
			return StoragePath+"\\"+batchID+".jpg";
		}
	}
}
