/*
 * Keeps one saved editor state per label type in a list that is stored as XML in the local
 * application data folder. Callers load it with GetFromStorage and read entries with GetTemplate.
 * AddTemplate replaces any entry for that label type and then rewrites the whole file. Saving
 * writes a temporary file first and then swaps it in, and both reading and saving run inside a
 * ScopeUSLocale scope.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DYMO.Common;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Services.Properties;

namespace DYMO.Rhino.Services.TemplateService
{
	[Serializable]
	public class SaveAsDefaultItem : IEquatable<SaveAsDefaultItem>
	{
		public string LabelType { get; set; }
		public EditorState EditorState { get; set; }

		public bool Equals(SaveAsDefaultItem other)
		{
			// Equality compares LabelType only and ignores EditorState, so List.Remove drops the
			// first entry whose label type matches.
			return LabelType == other.LabelType;
		}
	}

	[Serializable]
	public class SaveAsDefaultList : List<SaveAsDefaultItem>
	{
		private const string Filename = "SaveAsDefault.xml";

		public void AddTemplate(string labelType, EditorState editorState)
		{
			// Removing first means that, through this method, each label type ends up with at most
			// one entry.
			RemoveTemplate(labelType);
			Add(new SaveAsDefaultItem { LabelType = labelType, EditorState = editorState });
			StoreTemplateList(this);
		}

		private void RemoveTemplate(string labelType)
		{
			// A label type that is not in the list raises ArgumentException, which is swallowed
			// here, so adding a new label type is not an error.
			try
			{
				var item = GetDefaultTemplate(labelType);
				Remove(item);
			}
			catch (ArgumentException)
			{
			}
		}

		private SaveAsDefaultItem GetDefaultTemplate(string labelType)
		{
			var item = Find(t => t.LabelType == labelType);

			if (item == null)
			{
				throw new ArgumentException("The labeltype " + labelType + " cannot be found in the default template list");
			}

			return item;
		}

		public EditorState GetTemplate(string labelType)
		{
			return GetDefaultTemplate(labelType).EditorState;
		}

		public static SaveAsDefaultList GetFromStorage()
		{
			SaveAsDefaultList templateList = null;
			FileStream outFile = null;
			string path = SaveAsDefaultPath();

			try
			{
				// OpenOrCreate creates an empty file on first use, and the length check then turns
				// it into an empty list.
				outFile = File.Open(path, FileMode.OpenOrCreate);

				if (outFile.Length > 0)
				{
					using (new ScopeUSLocale())
					{
						templateList = XMLSerializationHelpers.Deserialize<SaveAsDefaultList>(outFile);
					}
				}
				else
				{
					templateList = new SaveAsDefaultList();
				}
			}
			catch (InvalidOperationException)
			{
				// A failure that surfaces as InvalidOperationException yields an empty list
				// instead of failing the load.
				templateList = new SaveAsDefaultList();
			}
			finally
			{
				if (outFile != null)
				{
					outFile.Close();
				}
			}

			return templateList;
		}

		public static void StoreTemplateList(SaveAsDefaultList list)
		{
			StreamWriter sw = null;
			string path = SaveAsDefaultPath();

			string tempPath = path + ".tmp";

			// Write the new content to a temporary file using a stream writer.
			try
			{
				using (new ScopeUSLocale())
				{
					string strSerial = XMLSerializationHelpers.SerializeToString(list);
					// The full XML is written to "SaveAsDefault.xml.tmp" beside the real file
					// before the real file is touched.
					FileStream outFile = File.Open(tempPath, FileMode.Create);
					sw = new StreamWriter(outFile);
					sw.Write(strSerial);
				}
			}
			finally
			{
				if (sw != null)
				{
					sw.Close();
				}
			}

			// Replace the existing file with the new one
			if (File.Exists(path))
			{
				// The null backup argument means File.Replace keeps no copy of the old content.
				File.Replace(tempPath, path, null);
			}
			else
			{
				// On the first save there is no file to replace, so the temporary file is renamed
				// instead.
				File.Move(tempPath, path);
			}
			return;
		}

		// Get the path of the default label in localappdata
		private static string SaveAsDefaultPath()
		{
			// localappdata
			var appDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);

			// localappdata + vendor and product folders
			var innerPath = string.Format("{0}\\{1}\\", Properties.Resources.DYMO, Properties.Resources.Rhino);
			var assemblyPath = Path.Combine(appDataPath, innerPath);
			// Creates the folder if it is missing and does nothing if it already exists.
			Directory.CreateDirectory(assemblyPath);

			return Path.Combine(assemblyPath, Filename);
		}
	}
}
