/*
 * Builds the New device workspace, a list of product families that each hold the device models the
 * user can create. The constructor adds seven families in a fixed order. It then walks the device
 * manager's available devices, and for each one whose description matches a known family it turns
 * a fixed table of model labels into entries, with product indexes counting up from a start value
 * set per family. Each entry's commands ask MainViewModel to create the device, calling
 * OnRequestClose on success, or open a PDF manual from a Docs folder beside the executable. The
 * display name follows the language table through a PropertyChanged subscription that the
 * finalizer removes.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using DravoVio.Device;
using DravoVio.Util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;

namespace DravoVio.ViewModel
{
    public class NewDeviceVM : LWorkspace
    {
        #region Private members

        /// <summary>
        /// Each family's models are numbered from its start value in table order; these three
        /// families start at 0, so their first model gets index 0.
        /// </summary>
        private const int Start_ID_Gensys20Range = 0;
        private const int Start_ID_GensysCompactRange = 0;
        private const int Start_ID_GensysCompactRangeV2 = 0;

        /// <summary>
        /// With 10 here, LORROTEC 2.0 SYNCHRO gets index 10, ILS 11 and PMS 12.
        /// </summary>
        private const int Start_ID_Lorrotec20Range = 10;
        /// <summary>
        /// The single SYNCHRO COMPACT model gets index 2.
        /// </summary>
        private const int Start_ID_Lorrotec20V2Range = 2;

        private const int Start_ID_LorrotecRange = 0;

        /// <summary>
        /// The single AMF COMPACT model gets index 5.
        /// </summary>
        private const int Start_ID_CompactAMFRange = 5;
        /// <summary>
        /// In table order, MASTER COMPACT gets 6, MASTER COMPACT 1B gets 7 and BTB gets 8.
        /// </summary>
        private const int Start_ID_CompactMasterRange = 6;

        /// <summary>
        /// Supplies the language table and the available-device list, both read in the constructor.
        /// </summary>
        LGScada _dravovio;
        /// <summary>
        /// Receives device creation requests; CanCreateNewDevice also reaches the device manager
        /// through it.
        /// </summary>
        MainViewModel _main;

        /// <summary>
        /// Untranslated key of the display name; OnLangItemChanged compares item names against it.
        /// </summary>
        protected string _textDisplayName;
        protected LLangItem _langDisplayName;

        /// <summary>
        /// Families in the order the constructor adds them, exposed as is through ListRanges.
        /// </summary>
        List<LRangeInfo> _listRanges;

        /// <summary>
        /// Each table maps a model's label, which becomes the entry's caption, to its references.
        /// Keys must be unique, because the collection initializer throws on a duplicate. Table
        /// order sets each model's product index, so inserting or reordering an entry shifts the
        /// indexes of the models after it. Every entry in every table hides the help button.
        /// </summary>
        private readonly Dictionary<string, LDeviceDefine> _gensys20Range = new Dictionary<string, LDeviceDefine>()
        {

            { "GENSYS 2.0 - A53Z0", new LDeviceDefine("A53Z0", "Z0", Visibility.Collapsed) },
            { "GENSYS 2.0 CORE - A53Z1", new LDeviceDefine("A53Z1", "Z1", Visibility.Collapsed) },
            { "GENSYS 2.0 LT - A53Z2", new LDeviceDefine("A53Z2", "Z2", Visibility.Collapsed) },
            { "GENSYS 2.0 MARINE - A53Z3", new LDeviceDefine("A53Z3", "Z3", Visibility.Collapsed) },
            { "GENSYS 2.0 CORE MARINE - A53Z4", new LDeviceDefine("A53Z4", "Z4", Visibility.Collapsed) },
            { "MASTER 2.0 - A54Zx / A53Cx", new LDeviceDefine("A54Z0", "M0", Visibility.Collapsed) }
        };

        /// <summary>
        /// Uses A56Z0 and A56Z1 like the V2 and master tables, so those entries share the same
        /// image and help file names.
        /// </summary>
        private readonly Dictionary<string, LDeviceDefine> _gensysCompactRange = new Dictionary<string, LDeviceDefine>()
        {
            { "GENSYS COMPACT PRIME - A56Z0", new LDeviceDefine("A56Z0", "Z0", Visibility.Collapsed) },
            { "GENSYS COMPACT MAINS - A56Z1", new LDeviceDefine("A56Z1", "Z1", Visibility.Collapsed) }
        };

        private readonly Dictionary<string, LDeviceDefine> _gensysCompactRangeV2 = new Dictionary<string, LDeviceDefine>()
        {
            { "GENSYS COMPACT PRIME 2.00 - A56-PRIME", new LDeviceDefine("A56Z0", "Z0", Visibility.Collapsed) },
            { "GENSYS COMPACT MAINS 2.00 - A56-MAINS", new LDeviceDefine("A56Z1", "Z1", Visibility.Collapsed) }
        };

        private readonly Dictionary<string, LDeviceDefine> _lorrotec20Range = new Dictionary<string, LDeviceDefine>()
        {
            { "LORROTEC 2.0 SYNCHRO - A51V0", new LDeviceDefine("A51V0", "V0", Visibility.Collapsed) },
            { "LORROTEC 2.0 ILS - A51V1", new LDeviceDefine("A51V1", "V1", Visibility.Collapsed) },
            { "LORROTEC 2.0 PMS - A51V2", new LDeviceDefine("A51V2", "V2", Visibility.Collapsed) }
        };   

        /// <summary>
        /// Uses the references of the first LORROTEC 2.0 model, A51V0.
        /// </summary>
        private readonly Dictionary<string, LDeviceDefine> _lorrotec20V2Range = new Dictionary<string, LDeviceDefine>()
        {
            { "SYNCHRO COMPACT - A56-SYNCHRO", new LDeviceDefine("A51V0", "V0", Visibility.Collapsed) }
        };   
        
        private readonly Dictionary<string, LDeviceDefine> _lorrotecRange = new Dictionary<string, LDeviceDefine>()
        {
            { "LORROTEC - A51Z2", new LDeviceDefine("A51Z2", "Z2", Visibility.Collapsed) },
            { "LORROTEC ILS - A51Z3", new LDeviceDefine("A51Z3", "Z3", Visibility.Collapsed) },
            { "LORROTEC PLUS - A51Z1", new LDeviceDefine("A51Z1", "Z1", Visibility.Collapsed) }
        };

        private readonly Dictionary<string, LDeviceDefine> _compactAMFRange = new Dictionary<string, LDeviceDefine>()
        {
            { "AMF COMPACT - A56-AMF", new LDeviceDefine("A56-AMF", "AMF", Visibility.Collapsed) }
        };

        private readonly Dictionary<string, LDeviceDefine> _compactMasterRange = new Dictionary<string, LDeviceDefine>()
        {
            { "MASTER COMPACT - A56-MAST", new LDeviceDefine("A56Z0", "Z0", Visibility.Collapsed) },
            { "MASTER COMPACT 1B - A56-MAST1B", new LDeviceDefine("A56Z1", "Z1", Visibility.Collapsed) },
            { "BTB - A56-BTB", new LDeviceDefine("A56Z2", "Z2", Visibility.Collapsed) }
        };

        private readonly Dictionary<LRangeInfo, LDeviceInfo> _famillyRanges = new Dictionary<LRangeInfo, LDeviceInfo>();

        #endregion

        /// <summary>
        /// The family list is fully built here, including every device entry.
        /// </summary>
        public NewDeviceVM(LGScada g, MainViewModel m)
        {
            _dravovio = g;
            _main = m;
            // Needs _dravovio to be set first, since it reads the language table.
            this.BindLangDisplayName("New device");
            IsCloseable = true;

            _listRanges = new List<LRangeInfo>();                                                                                   // création de la liste des Ranges qui vont s'afficher dans la vue
            // A family with no matching available device keeps an empty list, and an entry whose
            // family was not added here is dropped by AddDeviceInRangeList.
            this.AddRangeList("AMF COMPACT - A56-AMF", "AMF.png");

            this.AddRangeList("LORROTEC 2.0 V1.XX - A51VX", "Lorrotec2V1_Family.png");                                                  // - Lorrotec Synchro - Lorrotec ILS - Lorrotec PMS
            this.AddRangeList("COMPACT - A56-SYNCHRO-ILS-PMS", "Lorrotec2V2_Family.png");                                             // - Lorrotec Synchro v2 (Notions de End cap)
            this.AddRangeList("GENSYS COMPACT V1.XX - A56ZX", "Compact_Family.png");                                                // - Gensys Compact Prime - Gensys Compact Mains
            this.AddRangeList("GENSYS COMPACT V2.XX - A56ZX", "CompactV2_Family.png");                                              // - Gensys Compact Prime - Gensys Compact Mains - Gensys Compact Synchro (Notion de produit)
            this.AddRangeList("GENSYS 2.0 - A53ZX", "Gensys2_Family.png");                                                          // - Générateur
            this.AddRangeList("LORROTEC - A51ZX", "Lorrotec_Family.png");                                                               // - Lorrotec - Lorrotec ILS - Lorrotec PLUS

            // k is passed by value into AddDeviceList, so each entry keeps the index it had when
            // built even though k keeps counting.
            int k;
            LAddon devCrated;


            /* Chargement des modules disponnibles*/
            foreach (LAddon dev in _dravovio.DeviceMng.AvailableDevices)
            {
                // All models of one available device share this single LAddon. Each entry copies
                // the Description string when it is built, and the commands read only Name, so the
                // product index is what tells the models apart.
                devCrated = new LAddon(dev.Type);
                // The match is on the exact description text; a device not listed falls to the
                // default case and gets no entries.
                switch (dev.Description)
                {

                    case "MASTER COMPACT - A56ZX":
                        k = Start_ID_CompactMasterRange;
                        foreach (var item in _compactMasterRange)
                        {
                            devCrated.Description = item.Key;
                            // Master models go into the GENSYS COMPACT V2.XX family, not a family
                            // of their own, so they sit beside the V2 models in whatever order the
                            // available devices are enumerated.
                            this.AddDeviceInRangeList("GENSYS COMPACT V2.XX - A56ZX", AddDeviceList(devCrated, item.Value, k));
                            k++;
                        }
                        break;

                    case "GENSYS 2.0 - A53ZX":
                        k = Start_ID_Gensys20Range;
                        foreach (var item in _gensys20Range)
                        {
                            devCrated.Description = item.Key;
                            this.AddDeviceInRangeList(dev.Description, AddDeviceList(devCrated, item.Value, k));
                            k++;
                        }
                        break;

                    case "GENSYS COMPACT V1.XX - A56ZX":
                        k = Start_ID_GensysCompactRange;
                        foreach (var item in _gensysCompactRange)
                        {
                            devCrated.Description = item.Key;
                            this.AddDeviceInRangeList(dev.Description, AddDeviceList(devCrated, item.Value, k));
                            k++;
                        }
                        break;

                    case "GENSYS COMPACT V2.XX - A56ZX":
                        k = Start_ID_GensysCompactRangeV2;
                        foreach (var item in _gensysCompactRangeV2)
                        {
                            devCrated.Description = item.Key;
                            this.AddDeviceInRangeList(dev.Description, AddDeviceList(devCrated, item.Value, k));
                            k++;
                        }
                        break;

                    case "AMF COMPACT - A56-AMF":
                        k = Start_ID_CompactAMFRange;
                        foreach (var item in _compactAMFRange)
                        {
                            devCrated.Description = item.Key;
                            this.AddDeviceInRangeList(dev.Description, AddDeviceList(devCrated, item.Value, k));
                            k++;
                        }
                    break;


                    case "LORROTEC 2.0 V1.XX - A51VX":
                        k = Start_ID_Lorrotec20Range;
                        foreach (var item in _lorrotec20Range)
                        {
                            devCrated.Description = item.Key;
                            this.AddDeviceInRangeList(dev.Description, AddDeviceList(devCrated, item.Value, k));
                            k++;
                        }
                        break;

                    case "COMPACT - A56-SYNCHRO-ILS-PMS":
                        k = Start_ID_Lorrotec20V2Range;
                        foreach (var item in _lorrotec20V2Range)
                        {
                            devCrated.Description = item.Key;
                            this.AddDeviceInRangeList(dev.Description, AddDeviceList(devCrated, item.Value, k));
                            k++;
                        }
                        break;

                    case "LORROTEC - A51ZX":
                        k = Start_ID_LorrotecRange;
                        foreach (var item in _lorrotecRange)
                        {
                            devCrated.Description = item.Key;
                            this.AddDeviceInRangeList(dev.Description, AddDeviceList(devCrated, item.Value, k));
                            k++;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        
        /// <summary>
        /// The null check covers an instance whose constructor threw before BindLangDisplayName
        /// subscribed.
        /// </summary>
        ~NewDeviceVM()
        {
            if (_langDisplayName != null)
            {
                _langDisplayName.PropertyChanged -= OnLangItemChanged;
            }
        }

        #region Properties

        /// <summary>
        /// Returns the same list object, not a copy.
        /// </summary>
        public List<LRangeInfo> ListRanges { get { return _listRanges; } }

        #endregion

        /// <summary>
        /// Looks up the translated item for s, subscribes to its later changes and shows its
        /// current value at once; it does not detach from any item bound earlier.
        /// </summary>
        protected void BindLangDisplayName(string s)
        {
            _textDisplayName = s;
            _langDisplayName = _dravovio.LangMng.Lang[_textDisplayName];
            _langDisplayName.PropertyChanged += OnLangItemChanged;
            this.DisplayName = _langDisplayName.Value;
        }

        #region  Private functions

        /// <summary>
        /// Ajoute le Device à la liste des devices disponnibles
        /// </summary>
        /// <param name="dev"></param>
        /// <param name="DevDefine"></param>
        /// <param name="productIndex"></param>
        /// <returns></returns>
        private LDeviceInfo AddDeviceList(LAddon dev ,LDeviceDefine DevDefine, int productIndex)
        {
            // Example: a GENSYS 2.0 model with short code Z1 gets a pack URI ending in
            // ;component/Image/DeviceZ1.png, inside the assembly that defines dev.Type, and its
            // help command opens Help_A53Z1.pdf. CanExecute of the create command is
            // CanCreateNewDevice, and the command's string parameter is passed on to
            // MainViewModel.
            LDeviceInfo devInfo = new LDeviceInfo()
            {
                Description = dev.Description,
                CmdCreating = new RelayCommand<string>((string parameter) => { CreateNewDevice(dev, parameter, productIndex); }, (string parameter) => { return CanCreateNewDevice(dev, parameter); }),
                ImageUrl = "pack://application:,,,/" + dev.Type.Assembly.GetName().Name + ";component/Image/Device" + DevDefine.ShortRefProduct + ".png",
                ShowDeviceHelp = DevDefine.PDFDocVisibility,
                CmdDeviceHelp = new RelayCommand(() => { OpenDeviceHelp("Help_" + DevDefine.RefProduct + ".pdf");})
            };

            return devInfo;        
        }

        /// <summary>
        /// Ajoute la famille de produit (EX: GENSYS 2.0, LT etc)
        /// </summary>
        /// <param name="RangeDescription"></param>
        /// <param name="ImageName"></param>
        private void AddRangeList(string RangeDescription, string ImageName)
        {
            // Each family gets its own list, filled later by AddDeviceInRangeList; its image path
            // is relative, unlike the pack URIs built for devices.
            List<LDeviceInfo> _devicesInfo = new List<LDeviceInfo>();

            LRangeInfo rangeInfo = new LRangeInfo()
            {
                Description = RangeDescription,
                ImageUrl = "../Image/" + ImageName,
                RangeDeviceInfo = _devicesInfo
            };

            _listRanges.Add(rangeInfo);         
        }

        /// <summary>
        /// Ajoute les devices pour chaque famille de produit (EX: GENSYS 2.0 - A53Z0, CORE - A53Z1, LT - A53Z2 etc)
        /// </summary>
        /// <param name="RangeDescription"></param>
        /// <param name="devInfo"></param>
        private void AddDeviceInRangeList(string RangeDescription, LDeviceInfo devInfo)
        {
            // Compares descriptions exactly and adds the entry to every family that matches; with
            // no match the entry is silently dropped.
            foreach (LRangeInfo rangeInfo in _listRanges)
            {
                if (rangeInfo.Description == RangeDescription) 
                {
                    rangeInfo.RangeDeviceInfo.Add(devInfo);
                }
            }         
        }

        /// <summary>
        /// Création d'un nouveau device
        /// </summary>
        /// <param name="lib"></param>
        /// <param name="parameter"></param>
        private void CreateNewDevice(LAddon lib, string parameter, int productIndex)
        {

            // Does nothing when either reference is missing.
            if (_main == null || lib == null)
            {
                return;
            }

            // The workspace closes only when creation reports success; on false it stays open.
            if (_main.CreateNewDevice(lib.Name, parameter, productIndex))
            {
                OnRequestClose();
            }
        }

        /// <summary>
        /// Ouverture de la doc PDF
        /// </summary>
        /// <param name="PDFfilename"></param>
        private void OpenDeviceHelp(string PDFfilename)
        {
            // Example: Help_A53Z0.pdf resolves to the executable's folder, then Docs, then that
            // file. These lookups sit outside the try, so only exceptions from Process.Start reach
            // the message box.
            string exeDir = Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            string PDFPath = exeDir + Path.DirectorySeparatorChar + "Docs" + Path.DirectorySeparatorChar + PDFfilename;

            try
            {
                Process.Start(PDFPath);
            }
            catch (Exception e)
            {
                // Shows the localized text followed by the exception message, with the main window
                // as owner.
                MessageBox.Show(Application.Current.MainWindow, _dravovio.LangMng.Lang["Cannot open file manual."].Value + "\n" + e.Message, _dravovio.LangMng.Lang["Error"].Value, MessageBoxButton.OK, MessageBoxImage.Hand);

            }
        }

        /// <summary>
        /// Permet d'indiquer si le produit peut être crée. Ici on empêche l'utilisateur de créer deux modules LORROTEC
        /// </summary>
        /// <param name="lib"></param>
        /// <param name="parameter"></param>
        private bool CanCreateNewDevice(LAddon lib, string parameter)
        {
            // Only a module named "LORROTEC" is limited to one unit; every other model can always be
            // created.
            if (lib.Name == "LORROTEC")
            {
                // Any LORROTEC already in use disables creating another one.
                var usedDevice = _main.DravoVio.DeviceMng.GetUsingDevice("DravoVio.Device.Lorrotec", true);
                if (usedDevice != null)
                {
                    return false;
                }
            }
            return true; 
        }

        protected void OnLangItemChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            LLangItem lang = sender as LLangItem;
            // Ignores senders that are not LLangItem, events with a null property name and items
            // other than the bound one, so only a change to the bound key updates DisplayName.
            if (lang != null && e.PropertyName != null && _textDisplayName != null && lang.Name == _textDisplayName)
            {
                this.DisplayName = lang.Value;
            }
        }

        #endregion
    }
}
