using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using System.Net;
using VPDWX.Utilities;
using System.Threading.Tasks;
using Livet;

namespace VPDWX.Models
{
    /// <summary>
    /// Model call.
    /// </summary>
    public static class Model
    {
        /// <summary>
        /// One flag per slot, set while that slot's Update runs so a re-entrant tick skips a slot
        /// still being updated.
        /// </summary>
        private static bool[] _bExecute = new bool[MAX_CONTROL_SIZE];
        /// <summary>
        /// Slot the timer visits next; it starts at 0 but the first tick advances it to 1, so slot
        /// 0 is polled on the fourth tick.
        /// </summary>
        private static int _index = 0;

        /// <summary>
        /// Fixed slot count; MillingMachineList always holds exactly this many entries after
        /// CreateController or MergeController, empty slots included.
        /// </summary>
        public const int MAX_CONTROL_SIZE = 4;
        /// <summary>
        /// Filled once by the static constructor in registration order; index 0 supplies the
        /// placeholder model for empty slots.
        /// </summary>
        private static List<ControllerAPI> _listControllerAPI = new List<ControllerAPI>();
        private static ObservableSynchronizedCollection<MillingMachine> _listMachine = new ObservableSynchronizedCollection<MillingMachine>();
        private static DispatcherTimer _timer;

        // memory of camera connection history
        public static Dictionary<string, string> CameraConnectionHistory = new Dictionary<string, string>();
        /// <summary>
        /// Keyed like CameraConnectionHistory; entries are kept across controller rebuilds because
        /// nothing here clears them.
        /// </summary>
        public static Dictionary<string, CameraResolution> CameraResolutionHistory = new Dictionary<string, CameraResolution>();
        public static Dictionary<string, int> CameraFlipHistory = new Dictionary<string, int>();

        /// <summary>
        /// Machine type
        /// </summary>
        [Serializable]
        public struct MachineInfo
        {
            /// <summary>
            /// Machine name
            /// </summary>
            public string MachineName { get; set; }
            /// <summary>
            /// Model name
            /// </summary>
            public string ModelName { get; set; }
            /// <summary>
            /// Machine connection method
            /// </summary>
            public EConnection Connection { get; set; }
            /// <summary>
            /// Machine connection type (including machines connected by USB and LAN, and may connect by USB or LAN)
            /// </summary>
            public EConnectionType ConnectionType { get; set; }

            /// <summary>
            /// Equality uses only MachineName and ModelName, so two entries differing only in
            /// connection compare equal; the cast throws for a non-MachineInfo argument.
            /// </summary>
            public override bool Equals(object obj)
            {
                MachineInfo info = (MachineInfo)obj;
                if (MachineName != info.MachineName)
                {
                    return false;
                }

                if (ModelName != info.ModelName)
                {
                    return false;
                }

                return true;
            }

            public override int GetHashCode()
            {
                // Kept consistent with Equals by hashing the same two fields; throws if either
                // name is null.
                return this.MachineName.GetHashCode() ^ this.ModelName.GetHashCode();
            }

            public static bool operator ==(MachineInfo mi1, MachineInfo mi2)
            {
                return mi1.Equals(mi2);
            }

            public static bool operator !=(MachineInfo mi1, MachineInfo mi2)
            {
                return !(mi1 == mi2);
            }

            /// <summary>
            /// Strips the first matching brand prefix, checked in this order; the prefix is removed
            /// by length, so it is assumed to sit at the start of the name.
            /// </summary>
            public string ShortMachineName
            {
                get
                {
                    int index = MachineName.IndexOf("Welsalio ", StringComparison.Ordinal);
                    string RetValue;
                    if (0 <= index)
                    {
                        // Substring drops the first 8 characters even if the match was later in
                        // the name.
                        RetValue = MachineName.Substring("Welsalio ".Length);
                    }
                    else
                    {
                        index = MachineName.IndexOf("CYNEVIA ", StringComparison.Ordinal);
                        if (0 <= index)
                        {
                            RetValue = MachineName.Substring("CYNEVIA ".Length);
                        }
                        else
                        {
                            RetValue = MachineName;
                        }
                    }

                    return RetValue;
                }
            }
        }

        public class InstalledMachine
        {
            /// <summary>
            /// Machine information
            /// </summary>
            public MachineInfo Info { get; set; }
            /// <summary>
            /// LAN machine name.
            /// </summary>
            public string LANMachineName { get; set; }
            /// <summary>
            /// IP address
            /// </summary>
            public string IPAddress { get; set; }
            /// <summary>
            /// ControllerAPI
            /// </summary>
            public ControllerAPI API { get; set; }
        }

        /// <summary>
        /// Named list type so callers can pass installed machines without exposing the element list
        /// type.
        /// </summary>
        public class InstalledMachineList : List<InstalledMachine>
        {
        }

        [Serializable]
        public struct MachineLANPrinterInfo
        {
            /// <summary>
            /// Machine name
            /// </summary>
            public string MachineName { get; set; }
            /// <summary>
            /// Model name
            /// </summary>
            public string ModelName { get; set; }
            /// <summary>
            /// LAN machine name (Printer Name)
            /// </summary>
            public string LANMachineName { get; set; }
        }

        /// <summary>
        /// Default values describe an unregistered slot: no controller, no connection, and
        /// IPAddress.None as the port address.
        /// </summary>
        public class ConnectMachine
        {
            public ConnectMachine()
            {
                MachineName = string.Empty;
                API = null;
                Connection = EConnection.NONE;
                ConnectionType = EConnectionType.NONE;
                LANMachineName = string.Empty;
                PortIPAddress = IPAddress.None;
            }

            public string MachineName { get; set; }
            public ControllerAPI API { get; set; }
            public EConnection Connection { get; set; }
            public EConnectionType ConnectionType { get; set; }
            public string LANMachineName { get; set; }
            public IPAddress PortIPAddress { get; set; }
        }

        /// <summary>
        /// Machine connection method.
        /// </summary>
        public enum EConnection
        {
            NONE = 0,
            USB = 1,
            LAN = 2,
        }

        /// <summary>
        /// Machine connection type.
        /// </summary>
        public enum EConnectionType
        {
            NONE = 0,
            USB = 1,
            LAN = 2,
            USB_WITH_LAN = 3,
        }

        /// <summary>
        /// Period processing to update the machines's information.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Parameter</param>
        private static void DispacherTimer_Tick(object sender, EventArgs e)
        {
            // Round-robin over the slots: 0,1,2,3 then back to 0, one slot per tick, so each
            // machine is polled every fourth tick (about once a second at 250 ms).
            if (_index < (MAX_CONTROL_SIZE - 1))
            {
                ++_index;
            }
            else
            {
                _index = 0;
            }
            // Copied locally so the flag set and cleared refers to the same slot.
            var idx = _index;

            // The machine Status has not been updated, return without doing anything.
            if (_bExecute[idx])
            {
                return;
            }
            // Set before Update and cleared after; if Update throws, the flag stays set and that
            // slot is skipped from then on.
            _bExecute[idx] = true;

            // Only updates the Status if the machine name is entered and the communication module is generated.
            if (!string.IsNullOrEmpty(MillingMachineList[idx].Name) && (MillingMachineList[idx].RemoteController != null))
            {
                var machine = MillingMachineList[idx];
                machine?.Update();
            }

            _bExecute[idx] = false;
        }

        /// <summary>
        /// List of machines.
        /// </summary>
        public static ObservableSynchronizedCollection<MillingMachine> MillingMachineList
        {
            get
            {
                return _listMachine;
            }
        }

        /// <summary>
        /// Registration order fixes the order of _listControllerAPI and so the order machines are
        /// enumerated.
        /// </summary>
        static Model()
        {
            // Register object supported controller
            TryRegistController(typeof(DWX52DCControlAPI));
            TryRegistController(typeof(DWX52DControlAPI));
            TryRegistController(typeof(DWX42WControlAPI));
            TryRegistController(typeof(DWX52DCiControlAPI));
            TryRegistController(typeof(DWX42WiControlAPI));
            TryRegistController(typeof(DWX53DCControlAPI));
        }

        /// <summary>
        /// Process to register the controller-supported objects.
        /// </summary>
        /// <param name="typeController"></param>
        /// <returns></returns>
        private static bool TryRegistController(Type typeController)
        {
            bool bRet = false;

            try
            {
                // Any model whose type cannot be instantiated is silently left out; the other
                // models still register.
                object cntrApi = Activator.CreateInstance(typeController);
                _listControllerAPI.Add((ControllerAPI)cntrApi);
                bRet = true;
            }
            catch (Exception)
            {
                ;
            }

            return bRet;
        }

        /// <summary>
        /// Process to get the number of controllers
        /// </summary>
        /// <returns></returns>
        public static int EnumMachines()
        {
            int size = 0;

            for (int i = 0; i < _listControllerAPI.Count; i++)
            {
                // Sum of installed printers across all registered models; each model's API is
                // asked afresh.
                size += _listControllerAPI[i].EnumMachines();
            }

            return size;
        }

        /// <summary>
        /// Get the controller API of the specified model from the controller API list.
        /// </summary>
        /// <param name="ModelName">Model name</param>
        /// <returns></returns>
        public static ControllerAPI GetControllerAPI(string ModelName)
        {
            // Returns null for an unregistered model name; callers that dereference the result
            // throw in that case.
            return _listControllerAPI.Find(x => x.ModelName == ModelName);
        }

        /// <summary>
        /// Get the list of controller APIs
        /// </summary>
        /// <returns></returns>
        public static List<ControllerAPI> GetControllerAPIList()
        {
            // The live list is returned, so callers can change registrations.
            return _listControllerAPI;
        }

        /// <summary>
        /// Check if the RD machine suports LAN or not.
        /// </summary>
        /// <returns></returns>
        public static bool IsIncludedLANSupport()
        {
            bool ret = false;

            for (int i = 0; i < _listControllerAPI.Count; i++)
            {
                ControllerAPI api = _listControllerAPI[i];
                // True only when a LAN-capable model also has at least one installed machine.
                if ((api.EnumMachines() > 0) &&
                    (api.IsLANSupport))
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Judge whether the new printer information setting includes unregistered printer information.
        /// </summary>
        /// <param name="installedList">List of existing machines(Printer) information.</param>
        /// <param name="machineList">List of machines(Printer) information to be updated.</param>
        /// <returns></returns>
        public static bool IsIncludedUnregistPrinterInformation(InstalledMachineList installedList, List<MachineInfo> machineList)
        {
            // True as soon as any entry of machineList has no installed entry with the same name,
            // connection and model; an empty machineList gives false.
            foreach (MachineInfo selection in machineList)
            {
                // Include this selection in installed machine list?
                if (installedList.Any(x => ((x.Info.MachineName == selection.MachineName) &&
                                            (x.Info.Connection == selection.Connection) &&
                                            (x.Info.ModelName == selection.ModelName))))
                {
                    continue;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Judge whether the new printer information setting includes unregistered printer information.
        /// </summary>
        /// <param name="installedList">List of existing machines(Printer) information.</param>
        /// <param name="machineList">List of machines(Printer) information to be updated.</param>
        /// <returns>True for found</returns>
        public static bool IsIncludedUnregistPrinterInformation(List<MachineInfo> machineList, InstalledMachineList installedList)
        {
            // Reverse direction of the overload above: true when an installed machine is missing
            // from machineList; an empty installedList gives false.
            foreach (InstalledMachine installed in installedList)
            {
                if (machineList.Any(x => ((x.MachineName == installed.Info.MachineName) &&
                                              (x.Connection == installed.Info.Connection) &&
                                              (x.ModelName == installed.Info.ModelName))))
                {
                    continue;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Process to enumerate the machines that have been registered and built in Windows as printers.
        /// It is then converted to the MachineInfo structure and returned as a list.
        /// </summary>
        /// <returns>List of MachineInfo</returns>
        public static InstalledMachineList EnumInstalledMachines()
        {
            InstalledMachineList list = new InstalledMachineList();


            foreach (ControllerAPI api in _listControllerAPI)
            {
                // Indexes 0..size-1 are passed to GetMachineName, which expects the same
                // enumeration order.
                int size = api.EnumMachines();

                for (int i = 0; i < size; i++)
                {
                    var installedMachine = new InstalledMachine();

                    installedMachine.API = api;

                    // Acquire the printer name.
                    string machinename = string.Empty;
                    api.GetMachineName(i, ref machinename);

                    // Determine the connection type from the printer name.
                    EConnectionType type = EConnectionType.NONE;
                    EConnection conn = EConnection.NONE;

                    // A printer whose port yields an IP address is treated as LAN; everything
                    // else, including lookup failures, becomes USB.
                    if (IsLANPort(machinename))
                    {
                        type = EConnectionType.LAN;
                        conn = EConnection.LAN;
                    }
                    else
                    {
                        type = EConnectionType.USB;
                        conn = EConnection.USB;
                    }

                    installedMachine.Info = new MachineInfo
                    {
                        MachineName = machinename,
                        ModelName = api.ModelName,
                        ConnectionType = type,
                        Connection = conn
                    };

                    list.Add(installedMachine);
                }
            }

            return list;
        }

        /// <summary>
        /// Determine if the specified printer name is a LAN connection.
        /// </summary>
        /// <param name="machinename">Machine name</param>
        /// <returns>The if true, the machine is a LAN connection.</returns>
        private static bool IsLANPort(string machinename)
        {
            // The resolved address is discarded; only whether it could be obtained matters here.
            var ret = WinSpool.GetIPAddress(machinename, out var temp);
            return ret;
        }

        /// <summary>
        /// Validate MachineInfo.
        /// </summary>
        /// <param name="listMachineInfo"></param>
        /// <returns></returns>
        public static bool IsValidMachineName(List<MachineInfo> listMachineInfo)
        {
            // Stops at the first invalid name; an empty list counts as valid.
            bool ret = true;

            foreach (MachineInfo info in listMachineInfo)
            {
                // Throws if the model has no registered controller API, because GetControllerAPI
                // then returns null.
                if (!Model.GetControllerAPI(info.ModelName).IsValidMachineName(info.MachineName))
                {
                    ret = false;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Validate machine name.
        /// </summary>
        /// <param name="machineInfo">MachineInfo</param>
        /// <returns>Return true if valid.</returns>
        public static bool IsValidMachineName(MachineInfo machineInfo)
        {
            return Model.GetControllerAPI(machineInfo.ModelName).IsValidMachineName(machineInfo.MachineName);
        }

        /// <summary>
        /// Checks the serial number of the installed machine and at the same time, creates a machine monitoring remote controller with reference to the number of Printer installed.
        /// </summary>
        public static void CreateController(List<MachineInfo> listMachineInfo)
        {
            List<ConnectMachine> listMachine = new List<ConnectMachine>();
            foreach (MachineInfo info in listMachineInfo)
            {
                ConnectMachine machine = new ConnectMachine();
                machine.API = GetControllerAPI(info.ModelName);
                machine.MachineName = info.MachineName;

                string lanMachineName = "";
                IPAddress ipAddress = new IPAddress(0);
                switch (info.ConnectionType)
                {
                    case EConnectionType.USB:
                        lanMachineName = string.Empty;
                        break;
                    case EConnectionType.LAN:
                        lanMachineName = info.MachineName;
                        // The return value is ignored; on failure ipAddress keeps whatever the
                        // lookup wrote.
                        WinSpool.GetIPAddress(lanMachineName, out ipAddress);
                        break;
                }
                machine.LANMachineName = lanMachineName;
                machine.Connection = info.Connection;
                machine.ConnectionType = info.ConnectionType;
                machine.PortIPAddress = ipAddress;

                listMachine.Add(machine);
            }

            // Entries beyond MAX_CONTROL_SIZE are ignored by the overload.
            CreateController(listMachine);
        }

        /// <summary>
        /// Create as many MillingMachine as the number of installed machines. 
        /// </summary>
        /// <param name="listMachine">Number of installed printers</param>
        private static void CreateController(List<ConnectMachine> listMachine)
        {
            // Create up to MAX_CONTROL_SIZE milling machines. 
            for (int i = 0; i < MAX_CONTROL_SIZE; ++i)
            {
                // The simulator takes over its slot and shifts nothing: listMachine[i] for that
                // index is never used.
                if (App.IsEnableSimulate && i == App.SimulateModelIndex)
                {
                    // Register for simulator.
                    AddMillingMachineList(App.SimulateModel);
                    // Returns control to the loop without checking whether the simulated
                    // controller was created.
                    MillingMachineList[i].CreateController(true);
                    MillingMachineList[i].Initialize();
                    continue;
                }

                // If there are fewer mills than the MAX_CONTROL_SIZE, do not create a connection class.
                if (listMachine.Count <= i)
                {
                    // Empty slots still get a machine object, built for the first registered
                    // model, so the list always has MAX_CONTROL_SIZE entries for index access; the
                    // empty name keeps the timer from updating it.
                    AddMillingMachineList(_listControllerAPI[0].ModelName);
                    MillingMachineList[i].SetConnectParam(new ConnectMachine());
                    MillingMachineList[i].ModelName = string.Empty;
                    MillingMachineList[i].RemoteController = null;
                    MillingMachineList[i].Initialize();
                    continue;
                }

                // Create a milling machine instance and set connection parameters.
                AddMillingMachineList(listMachine[i].API.ModelName);
                MillingMachineList[i].SetConnectParam(listMachine[i]);
                // On failure the slot is downgraded to the same empty state as an unused slot, so
                // the timer skips it.
                if (!MillingMachineList[i].CreateController(false))
                {
                    // If could not create communication module, set connection parameters for unregistered machine.
                    MillingMachineList[i].SetConnectParam(new ConnectMachine());
                    MillingMachineList[i].ModelName = string.Empty;
                    MillingMachineList[i].RemoteController = null;
                }

                MillingMachineList[i].Initialize();
            }

            // Start mill monitoring process
            _timer = new DispatcherTimer(DispatcherPriority.Normal);
            _timer.Interval = TimeSpan.FromMilliseconds(250);
            _timer.Tick += new EventHandler(DispacherTimer_Tick);
            _timer.Start();
        }

        /// <summary>
        /// Process to merge monitor settings
        /// </summary>
        /// <param name="listMachineInfo">Machine information materials to be added</param>
        public static void MergeController(List<MachineInfo> listMachineInfo)
        {
            // Stopped first so the tick handler cannot index MillingMachineList while it is
            // cleared and refilled below.
            _timer.Stop();

            // Make all current machines offline in advance.
            foreach (MillingMachine machine in MillingMachineList)
            {
                // Runs before the list is rebuilt, on the old machine objects.
                machine.ResetStatus();
            }

            // Conversion to ConnectMachine list. 
            List<ConnectMachine> listMachine = new List<ConnectMachine>();
            foreach (MachineInfo info in listMachineInfo)
            {
                ConnectMachine machine = new ConnectMachine();
                machine.API = GetControllerAPI(info.ModelName);
                machine.MachineName = info.MachineName;

                string lanMachineName = "";
                IPAddress ipAddress = new IPAddress(0);
                switch (info.ConnectionType)
                {
                    case EConnectionType.USB:
                        lanMachineName = string.Empty;
                        break;
                    case EConnectionType.LAN:
                        lanMachineName = info.MachineName;
                        WinSpool.GetIPAddress(lanMachineName, out ipAddress);
                        break;
                    
                    default:
                        break;
                }
                machine.LANMachineName = lanMachineName;
                machine.Connection = info.Connection;
                machine.ConnectionType = info.ConnectionType;
                machine.PortIPAddress = ipAddress;

                listMachine.Add(machine);
            }

            // Mass processing to add machines.
            MergeController(listMachine);

            // Restarts the timer created by CreateController, so that method must have run before
            // this one.
            _timer.Start();
        }

        private static void MergeController(List<ConnectMachine> listMachine)
        {
            // Delete current machines.
            foreach (MillingMachine machine in MillingMachineList)
            {
                // Every old controller is released before the list is cleared, so none stays
                // attached to a dropped machine object.
                machine.DeleteController();
            }
            MillingMachineList.Clear();

            // Create up to MAX_CONTROL_SIZE milling machines. 
            for (int i = 0; i < MAX_CONTROL_SIZE; ++i)
            {
                if (App.IsEnableSimulate && i == App.SimulateModelIndex)
                {
                    AddMillingMachineList(App.SimulateModel);
                    MillingMachineList[i].CreateController(true);
                    MillingMachineList[i].Initialize();
                    continue;
                }

                // If there are fewer mills than the MAX_CONTROL_SIZE, do not create a connection class.
                if (listMachine.Count <= i)
                {
                    AddMillingMachineList(_listControllerAPI[0].ModelName);
                    MillingMachineList[i].SetConnectParam(new ConnectMachine());
                    MillingMachineList[i].ModelName = string.Empty;
                    // Unlike CreateController, RemoteController is not cleared here; new machine
                    // objects presumably start without one, and the empty name already keeps the
                    // timer from polling.
                    MillingMachineList[i].ConnectingState = ConnectingState.NONE;
                    MillingMachineList[i].Initialize();
                    continue;
                }

                // Create a milling machine instance and set connection parameters.
                AddMillingMachineList(listMachine[i].API.ModelName);
                MillingMachineList[i].SetConnectParam(listMachine[i]);
                MillingMachineList[i].ConnectingState = ConnectingState.NONE;
                if (!MillingMachineList[i].CreateController(false))
                {
                    // If could not create communication module, set connection parameters for unregistered machine.
                    MillingMachineList[i].SetConnectParam(new ConnectMachine());
                    MillingMachineList[i].ModelName = string.Empty;
                }

                MillingMachineList[i].Initialize();
            }
        }

        /// <summary>
        /// The machine model is used as factor to create a new machine object and add it to the machine list.
        /// </summary>
        /// <param name="model">Model name of the mill.</param>
        private static void AddMillingMachineList(string model)
        {
            MillingMachine machine = CreateMillingMachine(model);
            MillingMachineList.Add(machine);
        }

        /// <summary>
        /// Create a machine object from the model name.
        /// </summary>
        /// <param name="model">Machine model name.</param>
        /// <returns></returns>
        private static MillingMachine CreateMillingMachine(string model)
        {
            // Any name not matched, including the empty or an unknown one, falls back to the
            // DWX-52DC class.
            switch (model)
            {
                case "DWX-52D": return new DWX52D();
                case "DWX-52DCi": return new DWX52DCi();
                case "DWX-42W": return new DWX42W();
                case "DWX-42Wi": return new DWX42Wi();
                case "DWX-53DC": return new DWX53DC();
            }
            return new DWX52DC();
        }

        /// <summary>
        /// Close all cameras being connected.
        /// </summary>
        /// <returns></returns>
        public static async Task CloseAllCameras()
        {
            foreach (var machine in MillingMachineList)
            {
                // Cameras are closed one after another, each awaited before the next.
                if (!machine.Camera.IsNotAvailable)
                {
                    await machine.Camera.Close();
                }
            }
        }
    }
}
