/*
 * Converts a saved job file into printable .label files from the command line, writing one file
 * per data row, or only the first row's file. Main creates the WPF application and registers
 * assemblies with the service locator; GetArgument then either prints help or, for a conversion,
 * fills the static AllSKUs and AllAvailableTypes before reading the job. The later steps look up
 * the cassette and editor in those collections, so they must be loaded first. Each data row is
 * mapped onto one shared label object, its colors are normalised, and it is saved to a LabelFiles
 * folder beside the job file.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using DYMO.Common;
using System.IO;
using System.Windows;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition.Hosting;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Rhino.Common.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.JobFile;
using DYMO.WPFCommon.DataSourceClasses;
using DYMO.WPFCommon.HelperClasses;

namespace AlreRex
{
    public class JobFileConversion
    {
        /// <summary>
        /// Filled by LoadAllSKUs from a dummy printer's consumables and read by SaveLabelFiles and
        /// UpdateSymmetricLabelLength. It stays null until LoadAllSKUs has run.
        /// </summary>
        public static ObservableCollection<IConsumable> AllSKUs;
        /// <summary>
        /// Holds at most one ILabelType instance per assembly in the Modules folder. GetLabelType
        /// searches it by editor name.
        /// </summary>
        public static ObservableCollection<ILabelType> AllAvailableTypes;

        /// <summary>
        /// WPF needs a single-threaded apartment before an Application can be created.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // The label types name their icons by pack: URIs, which WPF knows once an application is made;
            // they ask the locator for the consumables, which read the program's settings.
            _ = new Application();
            ServiceLocator.Instance.RegisterAssembly(typeof(DYMO.Rhino.Services.ConsumableService).Assembly);
            ServiceLocator.Instance.RegisterAssembly(typeof(DYMO.Rhino.Main.Services.ApplicationSettings).Assembly);
            // The locator registrations above must come before any argument handling, because
            // building labels resolves services through them.
            GetArgument(args);
        }

        public static void GetArgument(string[] args)
        {
            try
            {
                // With no arguments nothing runs and the program exits without output.
                if (args.Length > 0)
                {
                    // The two checks are independent: a single argument that is not a help flag,
                    // or three or more arguments, does nothing.
                    if (args.Length == 1 && HelpRequired(args[0]))
                    {
                        DisplayHelp();
                    }

                    if (args.Length == 2 && FileConversionRequired(args))
                    {
                        // The lookups are loaded only for a conversion, and before the job is
                        // read, because SaveLabelFiles and its helpers search both collections.
                        LoadAllSKUs();
                        LoadAllAvailableTypes();
                        OpenAndReadJobFile(args[0], args[1].ToString());
                    }
                }
            }
            catch (Exception Ex)
            {
                // Each error path prints a message and waits for Enter, which keeps a console
                // window open so the message can be read.
                Console.WriteLine("GetArgument() :- Please enter valid command and try again," + Ex.Message);
                Console.ReadLine();
            }
        }

        public static bool HelpRequired(string param)
        {
            // Matching is case-insensitive, so "-H" and "-Help" also show help.
            return param.ToLower() == "-h" || param.ToLower() == "-help";
        }

        public static bool FileConversionRequired(string[] param)
        {
            try
            {
                // Both flags are accepted only when the second argument names an existing file.
                // Here they behave alike; they differ only in SaveLabelFiles, where "-f" stops
                // after the first row.
                if (param[0].ToLower() == "-a" && File.Exists(param[1].ToString()))
                {
                    return true;
                }

                else if (param[0].ToLower() == "-f" && File.Exists(param[1].ToString()))
                {
                    return true;
                }
                // Reached for an unknown flag or a path that does not exist.
                Console.WriteLine("FileConversionRequired() :- Please enter valid command or job file path and try again.");
                Console.ReadLine();
                return false;
            }
            catch (Exception Ex)
            {
                Console.WriteLine("FileConversionRequired() : Not valid parameter for conversion, " + Ex.Message);
                Console.ReadLine();
                return false;
            }
        }

        public static void DisplayHelp()
        {
            Console.WriteLine("This application use below commands:-");
            Console.WriteLine("-a \"JobFilePath\" -> Creates number of label files as per datarows in job file");
            Console.WriteLine("-f \"JobFilePath\" -> It creates only one file as per first datarow in job file");
            Console.WriteLine("All label files will be stored in LabelFile folder under same directory of job file");
            Console.ReadLine();
        }

        public static void OpenAndReadJobFile(string commandArg, string filePath)
        {
            JobFile job = null;
            try
            {
                // Deserialisation or validation failure prints a message and returns, so
                // SaveLabelFiles only runs with a job that passed validation.
                job = XMLSerializationHelpers.Deserialize<JobFile>(filePath);
                JobFileValidation.ValidateJobFile(job);
            }
            catch (Exception Ex)
            {
                Console.WriteLine("OpenAndReadJobFile() : Please select valid jobfile and try again, " + Ex.Message);
                Console.ReadLine();
                return;
            }
            SaveLabelFiles(filePath, job, commandArg);
        }

        public static void SaveLabelFiles(string filePath, JobFile job, string commandArgs)
        {
            // The job file's folder is the parent of the output folder, and its base name becomes
            // the prefix of each label file.
            string directory = Path.GetDirectoryName(filePath);
            DataMappingListCollection datamappings = new DataMappingListCollection();
            DataTable data = null;
            Label CurrentLabel = null;
            data = job.DataTable.DataTable;
            datamappings = job.DataMappings;
            // A layout stored in the job takes precedence, and die-cut wins over continuous when
            // both are set. It is cloned so that row mapping does not change the job's own layout.
            if (job.LabelLayout.DieCutLabel != null || job.LabelLayout.ContinuousLabel != null)
            {
                CurrentLabel = job.LabelLayout.DieCutLabel != null ? (Label)job.LabelLayout.DieCutLabel.Clone() : ((Label)job.LabelLayout.ContinuousLabel).Clone();
            }
            else
            {
                // A null type (no match, or an ambiguous one) or a missing SKU makes
                // GetCurrentLabel fail inside its own try block. It then prints an error and
                // returns null, and no files are written.
                ILabelType type = GetLabelType(job.EditorState.EditorName);
                IConsumable jobSku = AllSKUs.Where(p => p.LabelID.Equals(job.Cassette)).FirstOrDefault();
                IDZConsumable jobSkuData = jobSku as IDZConsumable;
                CurrentLabel = GetCurrentLabel(type, job, jobSkuData);
            }
            if (CurrentLabel != null)
            {
                try
                {
                    // The length adjustment applies only to symmetric jobs on die-cut labels with
                    // custom paper.
                    if (job.EditorState.SymmetricLabel && CurrentLabel.Info is DieCutLabelInfo && (CurrentLabel.Info as DieCutLabelInfo).IsCustomPaper)
                    {
                        UpdateSymmetricLabelLength(job, CurrentLabel);
                    }

                    string directoryPath = Path.Combine(directory, "LabelFiles");
                    string labelFileName = Path.GetFileNameWithoutExtension(filePath);
                    int count = 0;
                    // The row list is copied once. count serves both as the file index and as the
                    // guard for "-f".
                    foreach (DataRow dr in data.Rows.Cast<DataRow>().ToList())
                    {
                        // With "-f", the loop breaks at the second row, so only name_0.label is
                        // written. With "-a", every row is written. A table with no rows writes
                        // nothing but still reports success.
                        if (count != 0 && commandArgs.ToLower() == "-f")
                        {
                            break;
                        }
                        // The same label instance is reused for every row, and each row's mapped
                        // values overwrite the previous row's.
                        DataMappingHelper.MapData(CurrentLabel, dr, datamappings, false);
                        // A label without objects stops the whole run at once, with no file and no
                        // success message.
                        if (CurrentLabel.LabelObjects == null)
                        {
                            return;
                        }

                        // The folder is created on the first row when it is missing. Both branches
                        // build the same path: for example, C:\jobs\orders.xml at row 2 gives
                        // C:\jobs\LabelFiles\orders_2.label.
                        if (Directory.Exists(directoryPath))
                        {
                            filePath = Path.Combine(directoryPath, labelFileName + "_" + count.ToString() + ".label");
                        }
                        else
                        {
                            Directory.CreateDirectory(directoryPath);
                            filePath = Path.Combine(directoryPath, labelFileName + "_" + count.ToString() + ".label");
                        }

                        // Colors are normalised on every row, just before each save.
                        UpdateColors(job, CurrentLabel);
                        CurrentLabel.Save(filePath);
                        count++;
                    }
                    Console.WriteLine("SaveLabelFiles() :- Label files have been created successfully !!!");
                    Console.ReadLine();
                }
                catch (Exception Ex)
                {
                    // An exception stops the remaining rows, but files already saved are kept.
                    Console.WriteLine("SaveLabelFiles() :- Please enter valid file path and try again, " + Ex.Message);
                    Console.ReadLine();
                }
            }
        }

        // Load all predefined SKU labels from a dummy printer
        public static void LoadAllSKUs()
        {
            try
            {
                DZPrinter printer = DZPrinter.CreateDummyPrinter("DYMO XTL 500", "dummy");
                // The collection is created only after the printer, so if printer creation throws,
                // AllSKUs keeps its earlier value, which is null on the first call.
                AllSKUs = new ObservableCollection<IConsumable>();
                foreach (DZConsumable c in printer.DZConsumables)
                {
                    AllSKUs.Add(c);
                }

            }
            catch (Exception Ex)
            {
                Console.WriteLine("LoadAllSKUs() : Not valid SKU, " + Ex.Message);
                Console.ReadLine();
            }
        }

        public static void LoadAllAvailableTypes()
        {
            // The Modules folder is resolved against the current working directory, not the
            // executable's folder.
            string directoryPath = Path.Combine(Environment.CurrentDirectory.ToString(), "Modules");
            try
            {
                AllAvailableTypes = new ObservableCollection<ILabelType>();
                // The MEF catalog is used here only to list the assembly files in the folder; each
                // file is then loaded by path.
                DirectoryCatalog checkForAssembly = new DirectoryCatalog(directoryPath);
                foreach (string file in checkForAssembly.LoadedFiles)
                {
                    Assembly assembly = Assembly.LoadFrom(file);
                    Type[] allTypes;

                    try
                    {
                        allTypes = assembly.GetExportedTypes();
                    }
                    catch (ReflectionTypeLoadException exception)
                    {
                        // When some types fail to load, the ones that did load are still searched.
                        allTypes = exception.Types.Where(t => t != null).ToArray();
                    }

                    try
                    {
                        // The interface found by name is compared with the one this program
                        // references, so a same-named interface from another assembly does not
                        // match. Only the first matching type in each assembly is used.
                        Type typeInterface = typeof(ILabelType);

                        // now we can get all classes from a dll and see if they implement a given interface
                        Type labelType = allTypes.Where(o => o.FullName != null && o.GetInterface("ILabelType") == typeInterface).FirstOrDefault();
                        // The instance is built through a public parameterless constructor. A
                        // constructor that throws skips that assembly silently, while any other
                        // exception ends the scan and keeps the types found so far.
                        if (labelType != (Type)null)
                        {
                            Type t = labelType.BaseType;

                            // now we create an instance
                            ILabelType instance = (ILabelType)Activator.CreateInstance(labelType, false);
                            AllAvailableTypes.Add(instance);
                        }
                    }
                    catch (TargetInvocationException)
                    {
                    }
                }
            }
            catch (Exception Ex)
            {
                Console.WriteLine("LoadAllAvailableTypes() : Not valid LabelType, " + Ex.Message);
                Console.ReadLine();
            }
        }

        public static ILabelType GetLabelType(string editorName)
        {
            var types = AllAvailableTypes.Cast<ILabelType>().Where(type => type.Editor == editorName);
            // Both zero matches and more than one match return null, so an editor name shared by
            // two modules yields no type.
            if (types.Count() != 1)
            {
                return null;
            }

            var labelType = types.First();
            return labelType;
        }

        public static Label GetCurrentLabel(ILabelType lt, JobFile job, IDZConsumable jobSku)
        {
            Label label = null;
            try
            {
                // The factory must be configured with the editor state and SKU before Create is
                // called.
                lt.LabelFactory.SetLabelFactory(job.EditorState, jobSku);
                label = lt.LabelFactory.Create();
            }
            catch (Exception Ex)
            {
                Console.WriteLine("GetCurrentLabel() : Error while creating label file, " + Ex.Message);
                Console.ReadLine();
            }
            return label;
        }

        public static void UpdateSymmetricLabelLength(JobFile job, Label CurrentLabel)
        {
            // This is the same cassette-to-LabelID lookup as in SaveLabelFiles. When no SKU
            // matches, the label is left unchanged.
            IConsumable jobSku = AllSKUs.Where(p => p.LabelID.Equals(job.Cassette)).FirstOrDefault();
            if (jobSku != null)
            {
                ContinuousPaperInfo ConPaper = jobSku.InternalPaperInfo as ContinuousPaperInfo;
                DieCutLabelInfo dieCutLabelInfo = CurrentLabel.Info as DieCutLabelInfo;
                string name = dieCutLabelInfo.CustomPaperInfo.Name;
                DieCutPaperInfo customPaperInfo = dieCutLabelInfo.CustomPaperInfo;
                if (ConPaper != null && dieCutLabelInfo != null && customPaperInfo != null)
                {
                    // Height becomes the custom height plus the leader minus the trailer, while
                    // width is unchanged: for example, 1000 + 200 − 50 = 1150. The printable size,
                    // origin, offset and driver flag are carried over into a new paper info that
                    // replaces the old one.
                    Size size1 = new Size(customPaperInfo.Size.Width, customPaperInfo.Size.Height + ConPaper.Leader - ConPaper.Trailer);
                    Size size2 = new Size(customPaperInfo.PrintableSize.Width, customPaperInfo.PrintableSize.Height);
                    (CurrentLabel.Info as DieCutLabelInfo).CustomPaperInfo = new DieCutPaperInfo(name, size1, size2, customPaperInfo.PrintableOrigin, customPaperInfo.Offset, customPaperInfo.IsDriverDefined);
                }
            }
        }

        private static void UpdateColors(JobFile job, Label CurrentLabel)
        {
            Color colorBlack = Color.FromRgb(0, 0, 0);

            foreach (var item in CurrentLabel.LabelObjects)
            {
                // Rebuilding from RGB alone makes the colors opaque, so the comparisons below
                // ignore alpha.
                var backColor = Color.FromRgb(item.BackgroundColor.R, item.BackgroundColor.G, item.BackgroundColor.B);
                var foreColor = Color.FromRgb(item.ForegroundColor.R, item.ForegroundColor.G, item.ForegroundColor.B);
                if (item is TextObject)
                {
                    // Text drawn in the same color as its background is given white text, using
                    // the first style run's font, and the text is rebuilt as a single run. Any
                    // other text is reset to black on its existing background.
                    if (backColor == foreColor)
                    {
                        var styledText = (item as TextObject).StyledText;
                        if (styledText != null && styledText.Count() > 0)
                        {
                            var textStyle = styledText.First();
                            var style = textStyle.Attributes;
                            style = new TextStyle(style.FontInfo, Color.FromRgb(255, 255, 255), 100);
                            (item as TextObject).StyledText = new StyledText((item as TextObject).TextData.Text, style);
                        }
                    }
                    else
                    {
                        (item as TextObject).ResetToDefaultColors(item.BackgroundColor, Color.FromRgb(0, 0, 0));
                    }
                }
                else if (item is ShapeObject)
                {
                    // Shapes whose outline is not opaque black get a black outline. A fill that is
                    // not fully transparent turns black if it matched the old outline's RGB, and
                    // white otherwise: red outline with red fill gives black fill, red outline
                    // with blue fill gives white fill. foreColor was captured before the outline
                    // changed, so the comparison uses the old outline.
                    if (item.ForegroundColor != colorBlack)
                    {
                        item.ForegroundColor = Color.FromRgb(0, 0, 0);
                        Color Temp = (item as ShapeObject).FillColor;
                        Color frontColor = Color.FromRgb(Temp.R, (item as ShapeObject).FillColor.G, (item as ShapeObject).FillColor.B);
                        if ((item as ShapeObject).FillColor.A != 0)
                        {
                            if (foreColor != frontColor)
                            {
                                (item as ShapeObject).FillColor = Color.FromRgb(255, 255, 255);
                            }
                            else
                            {
                                (item as ShapeObject).FillColor = Color.FromRgb(0, 0, 0);
                            }
                        }
                    }
                }
                else if (item is BarcodeObject)
                {
                    // Barcodes only have their foreground forced to black; the background is left
                    // as it is.
                    if (item.ForegroundColor != colorBlack)
                    {
                        item.ForegroundColor = Color.FromRgb(0, 0, 0);
                    }
                }
            }
        }
    }
}
