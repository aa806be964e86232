// Stand-in for the milling machines' native controller library (a device, not rebuilt): one
// simulated machine, shared by every model's CControllerWrapper. It opens for "Simulator" and for
// the machine names that the setting VPDWX_ATTACHED_MACHINES lists ("model:name" pairs split by
// ';', e.g. "DWX-53DC:Lab 1;DWX-52D:Bench") and the network printers cloned from these
// (VPDWX.Utilities.WinSpool), and for no other name. Each machine has its own serial number
// (SIM00001, ...): "Simulator" opens a fresh one each time, a listed name (or a printer cloned from
// it) the same one. It stops on the error that Fail gives it, and answers its system report from
// when it opens. It keeps what is set and answers it back (and decides the tool life flags from
// the tool work times set, and starts with each stocker holding its own number), and on each
// status poll it moves its queued jobs through their states to COMPLETE (a job whose milling file
// is missing fails its preprocessing and leaves the queue) and a begun sequence through its steps
// to COMPLETED with the result SUCCESS, which clears the sequence's requirement; an error may leave
// it requiring a release (Fail), which a disc changer walks on its own (Release). States,
// steps and results are handed over by name, into each model's own enums. Its API is small so
// that each wrapper member forwards in one line: keyed values (Set/Get), a job queue (Queue, Job,
// CurrentJob, EndJob, ...) and a sequence runner (Begin, Step, Result, Sequence, Cancel).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using VPDWX.Utilities;

namespace NativeControllers
{
    public sealed class SimulatedMachine
    {
        public const string Setting = "VPDWX_ATTACHED_MACHINES";
        public const string SimulatorName = "Simulator";
        /// <summary>The release that a disc changer model walks on its own once an error leaves an adapter out of its place.</summary>
        public const string AdapterRelease = "EMERGENCY_ADAPTER_RELEASE";
        /// <summary>Polls that a begun sequence (other than a walk) runs before it completes.</summary>
        private const int SequenceSteps = 3;
        /// <summary>Seconds of machine time that one step of a sequence stands for.</summary>
        private const int StepSec = 60;

        private static readonly string[] JobFlow = { "INITIAL", "PREPROCESSING", "PREPROCESSED", "OUTPUTTING", "OUTPUTTED", "MILLING", "COMPLETE" };
        private const int Preprocessed = 2;
        private const int Outputting = 3;

        private static readonly Dictionary<int, SimulatedMachine> Opened = new Dictionary<int, SimulatedMachine>();
        /// <summary>The machines of the listed names, by model and name, kept from their first opening.</summary>
        private static readonly Dictionary<string, SimulatedMachine> Named = new Dictionary<string, SimulatedMachine>();
        private static int _lastHandle;

        private readonly object _gate = new object();
        private readonly string _model;
        private readonly Dictionary<string, object[]> _values = new Dictionary<string, object[]>();
        private readonly List<QueuedJob> _jobs = new List<QueuedJob>();
        private readonly Dictionary<string, string> _results = new Dictionary<string, string>();
        private uint _updateCount = 1;
        private uint _lastJobId;
        private string _unreadFile;
        private bool _paused;
        private string _sequence;
        private bool _running;
        private int _step;

        private SimulatedMachine(string model)
        {
            _model = model;
        }

        #region Opening

        /// <summary>The machine names the setting lists for this model, then the network printers cloned from them.</summary>
        public static string[] Names(string model)
        {
            var listed = Listed(model);
            return listed.Concat(WinSpool.GetClonedPrinterNames().Where(printer => !listed.Contains(printer) && Listed(model, printer) != null)).ToArray();
        }

        private static string[] Listed(string model)
        {
            return (Environment.GetEnvironmentVariable(Setting) ?? string.Empty)
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split(new[] { ':' }, 2))
                .Where(pair => pair.Length == 2 && pair[0].Trim() == model)
                .Select(pair => pair[1].Trim())
                .ToArray();
        }

        /// <summary>The listed name that the name is, or that its printer was cloned from (through clones of clones); null for none.</summary>
        private static string Listed(string model, string name)
        {
            var listed = Listed(model);
            var seen = new HashSet<string>();
            while (name != null && !listed.Contains(name) && seen.Add(name))
                name = WinSpool.GetSourcePrinterName(name);
            return listed.Contains(name) ? name : null;
        }

        public static bool Name(string model, int index, ref string name)
        {
            var names = Names(model);
            if (index < 0 || index >= names.Length)
                return false;
            name = names[index];
            return true;
        }

        public static bool IsAttached(string model, string name)
        {
            return name == SimulatorName || Names(model).Contains(name);
        }

        /// <summary>
        /// Opens the machine of that name (a fresh one for "Simulator", the same one each time for
        /// a listed name and the printers cloned from it) and returns the native controller the
        /// wrapper holds (its only field is the int Handle), or null when no machine of that name
        /// is attached.
        /// </summary>
        public static unsafe T* Open<T>(string model, string name) where T : unmanaged
        {
            if (!IsAttached(model, name))
                return null;
            var native = (T*)Marshal.AllocHGlobal(sizeof(T));
            string key = name == SimulatorName ? null : model + ":" + Listed(model, name);
            lock (Opened)
            {
                *(int*)native = ++_lastHandle;
                if (key == null || !Named.TryGetValue(key, out var machine))
                {
                    machine = new SimulatedMachine(model);
                    machine.Set("ProductSerialNumber", $"SIM{_lastHandle:D5}");
                    machine.Report();
                    if (key != null)
                        Named[key] = machine;
                }
                Opened[_lastHandle] = machine;
            }
            return native;
        }

        public static unsafe bool Close(void* native)
        {
            if (native == null)
                return false;
            lock (Opened)
            {
                if (!Opened.Remove(*(int*)native))
                    return false;
            }
            Marshal.FreeHGlobal((IntPtr)native);
            return true;
        }

        public static unsafe SimulatedMachine Of(void* native)
        {
            lock (Opened)
            {
                return Opened[*(int*)native];
            }
        }

        /// <summary>A folder of the model's product files (support files, logs), created on demand.</summary>
        public static bool Folder(string model, string kind, ref string path)
        {
            path = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "NativeControllers", model, kind)).FullName;
            return true;
        }

        public bool Folder(string kind, ref string path)
        {
            return Folder(_model, kind, ref path);
        }

        #endregion

        #region Keyed values

        public bool Set(string key, params object[] values)
        {
            lock (_gate)
            {
                _values[key] = values.Select(Copy).ToArray();
                _updateCount++;
            }
            return true;
        }

        /// <summary>Answers what was set under the key; a value never set is left as the caller gave it.</summary>
        public bool Get<A>(string key, ref A a)
        {
            var v = Values(key);
            if (v != null) a = (A)v[0];
            return true;
        }

        public bool Get<A, B>(string key, ref A a, ref B b)
        {
            var v = Values(key);
            if (v != null) { a = (A)v[0]; b = (B)v[1]; }
            return true;
        }

        public bool Get<A, B, C>(string key, ref A a, ref B b, ref C c)
        {
            var v = Values(key);
            if (v != null) { a = (A)v[0]; b = (B)v[1]; c = (C)v[2]; }
            return true;
        }

        public bool Get<A, B, C, D, E, F>(string key, ref A a, ref B b, ref C c, ref D d, ref E e, ref F f)
        {
            var v = Values(key);
            if (v != null) { a = (A)v[0]; b = (B)v[1]; c = (C)v[2]; d = (D)v[3]; e = (E)v[4]; f = (F)v[5]; }
            return true;
        }

        private object[] Values(string key)
        {
            lock (_gate)
            {
                return _values.TryGetValue(key, out var values) ? values.Select(Copy).ToArray() : null;
            }
        }

        private static object Copy(object value)
        {
            return value is Array array ? array.Clone() : value;
        }

        /// <summary>
        /// The tool life flags, one row a tool type, one flag a tool of that type: set where the
        /// tool's work time (ToolWorkTime1, ... as set) has reached the share given of its type's
        /// life time; none for a type without a life time.
        /// </summary>
        public bool ToolLife(int types, int sameTypes, double share, out bool[][] flags)
        {
            flags = new bool[types][];
            for (int type = 0; type < types; type++)
            {
                flags[type] = new bool[sameTypes];
                var times = Values("ToolWorkTime" + (type + 1));
                if (times == null)
                    continue;
                int lifeTime = (int)times[0];
                var workTime = (int[])times[1];
                for (int tool = 0; tool < sameTypes && tool < workTime.Length; tool++)
                    flags[type][tool] = lifeTime > 0 && workTime[tool] >= lifeTime * share;
            }
            return true;
        }

        #endregion

        #region Status

        /// <summary>The status poll: advances the machine one step and answers its change counter.</summary>
        public bool Poll(ref uint updateCount)
        {
            lock (_gate)
            {
                Advance();
                updateCount = _updateCount;
            }
            return true;
        }

        public bool SimpleStatus<T>(ref T status) where T : struct, Enum
        {
            lock (_gate) return Answer(_paused ? "PAUSE" : Failed ? "ERROR" : _running || Milling ? "BUSY" : "READY", ref status);
        }

        public bool OperationStatus<T>(ref T status) where T : struct, Enum
        {
            lock (_gate) return Answer(_paused ? "PAUSE" : Failed ? "ERROR" : _running ? "MAINTENANCE" : Milling ? "MILLING" : "READY", ref status);
        }

        public bool PauseStatus<T>(ref T status) where T : struct, Enum
        {
            lock (_gate) return Answer(_paused ? "PAUSE" : "NONE", ref status);
        }

        public bool IsMilling
        {
            get { lock (_gate) return Milling; }
        }

        /// <summary>The preprocess poll: advances the machine one step, then tells whether a job is still preprocessing.</summary>
        public bool PreprocessStatus(ref bool busy)
        {
            lock (_gate)
            {
                Advance();
                busy = Preprocessing;
            }
            return true;
        }

        public bool PreprocessStatus<T>(ref T status) where T : struct, Enum
        {
            bool busy = false;
            PreprocessStatus(ref busy);
            return Answer(busy ? "BUSY" : "IDLE", ref status);
        }

        public bool Pause(bool paused)
        {
            lock (_gate)
            {
                _paused = paused;
                _updateCount++;
            }
            return true;
        }

        private static bool Answer<T>(string name, ref T value) where T : struct, Enum
        {
            if (Enum.TryParse(name, out T named))
                value = named;
            return true;
        }

        /// <summary>
        /// One step: queued jobs preprocess, the job in progress moves on unless the machine is
        /// paused or runs a sequence, and a running sequence moves to its next step.
        /// </summary>
        private void Advance()
        {
            var current = Current;
            foreach (var job in _jobs.Where(job => !job.Done && (job.Stage < Preprocessed || job == current && !_paused && !_running && !Failed)).ToList())
            {
                job.Stage++;
                _updateCount++;
                if (job.Stage == Preprocessed && !File.Exists(job.FilePath))
                {
                    _unreadFile = _unreadFile ?? job.FilePath;
                    _jobs.Remove(job);
                }
            }
            if (!_running)
                return;
            _updateCount++;
            if (!Waiting && ++_step > LastStep)
                End("SUCCESS");
        }

        /// <summary>
        /// Stops the machine of the model opened last on the error given (id, parameter and the
        /// model's ErrorType value), as a fault stops a real one: its statuses answer ERROR and its
        /// job stands still until the program resets the machine's condition (an error id of 0).
        /// An error that leaves a tool or an adapter where the machine stopped leaves it requiring
        /// the release named (EMERGENCY_TOOL_RELEASE, EMERGENCY_ADAPTER_RELEASE), until that
        /// release succeeds.
        /// </summary>
        public static bool Fail(string model, ushort id, ushort param, Enum type, string release = null)
        {
            var machine = LastOpened(model);
            return machine != null && machine.Set("Error", id, param, type) && machine.KeepError(id, param)
                && (release == null || machine.Set(Requirement(release), true));
        }

        /// <summary>The machine of the model opened last; null when none is open.</summary>
        public static SimulatedMachine LastOpened(string model)
        {
            lock (Opened)
                return Opened.Where(opened => opened.Value._model == model).OrderBy(opened => opened.Key).LastOrDefault().Value;
        }

        private bool Failed => _values.TryGetValue("Error", out var error) && (ushort)error[0] != 0;

        #endregion

        #region Jobs

        private sealed class QueuedJob
        {
            public uint Id;
            public string Name;
            public string FilePath;
            public int Stage;
            public string Ended;
            public bool Done => Ended != null || Stage == JobFlow.Length - 1;
            public string State => Ended ?? JobFlow[Stage];
            public uint RemainingSec => Done ? 0 : (uint)(JobFlow.Length - 1 - Stage);
        }

        private QueuedJob Current => _jobs.FirstOrDefault(job => !job.Done);

        private bool Milling => Current?.Stage >= Outputting;

        private bool Preprocessing => _jobs.Any(job => !job.Done && job.Stage < Preprocessed);

        /// <summary>
        /// Why a machine that reads a milling file as it takes it (the 53DC) refuses it:
        /// "FILE_NOT_EXIST" or "EMPTY_FILE"; null when it takes it.
        /// </summary>
        public static string Refusal(string filePath)
        {
            return !File.Exists(filePath) ? "FILE_NOT_EXIST" : new FileInfo(filePath).Length == 0 ? "EMPTY_FILE" : null;
        }

        /// <summary>
        /// Queues the job of a milling file, which the machine reads as it preprocesses the job. A
        /// file given while no job preprocesses begins a new output, whose preprocess error is clear.
        /// </summary>
        public bool Queue(string filePath)
        {
            lock (_gate)
            {
                if (!Preprocessing)
                    _unreadFile = null;
                _jobs.Add(new QueuedJob { Id = ++_lastJobId, Name = Path.GetFileName(filePath), FilePath = filePath });
                _updateCount++;
            }
            return true;
        }

        /// <summary>The output's preprocess error: FILE_OPEN and the first file that could not be read, else NONE.</summary>
        public bool PreprocessError<T>(ref T error, ref string filePath) where T : struct, Enum
        {
            lock (_gate)
            {
                filePath = _unreadFile ?? string.Empty;
                return Answer(_unreadFile == null ? "NONE" : "FILE_OPEN", ref error);
            }
        }

        public bool JobCount(ref uint count)
        {
            lock (_gate) count = (uint)_jobs.Count;
            return true;
        }

        /// <summary>The job at the 0-based queue index; false past the end of the queue.</summary>
        public bool Job<TState>(uint index, ref uint id, ref TState state, ref string name, ref uint estimatedSec, ref uint remainingSec) where TState : struct, Enum
        {
            lock (_gate)
            {
                if (index >= _jobs.Count)
                    return false;
                var job = _jobs[(int)index];
                id = job.Id;
                name = job.Name;
                estimatedSec = (uint)(JobFlow.Length - 1);
                remainingSec = job.RemainingSec;
                return Answer(job.State, ref state);
            }
        }

        /// <summary>The 0-based index of the job in progress, -1 once every job has ended.</summary>
        public bool CurrentJob(ref int index)
        {
            lock (_gate) index = _jobs.IndexOf(Current);
            return true;
        }

        /// <summary>Ends the job in progress with the given state (e.g. CANCELED, SKIPPED); false when none is.</summary>
        public bool EndJob(Enum state)
        {
            lock (_gate)
            {
                var current = Current;
                if (current == null)
                    return false;
                current.Ended = state.ToString();
                _updateCount++;
            }
            return true;
        }

        public bool DeleteJob(uint index)
        {
            lock (_gate)
            {
                if (index >= _jobs.Count)
                    return false;
                _jobs.RemoveAt((int)index);
                _updateCount++;
            }
            return true;
        }

        public bool MoveJob(uint source, uint destination)
        {
            lock (_gate)
            {
                if (source >= _jobs.Count || destination >= _jobs.Count)
                    return false;
                var job = _jobs[(int)source];
                _jobs.RemoveAt((int)source);
                _jobs.Insert((int)destination, job);
                _updateCount++;
            }
            return true;
        }

        public bool JobsEstimatedSec(ref uint sec)
        {
            lock (_gate) sec = (uint)(_jobs.Count(job => !job.Done) * (JobFlow.Length - 1));
            return true;
        }

        public bool JobsRemainingSec(ref uint sec)
        {
            lock (_gate) sec = (uint)_jobs.Sum(job => job.RemainingSec);
            return true;
        }

        public bool JobElapsedSec(ref uint sec)
        {
            lock (_gate) sec = (uint)(Current?.Stage ?? 0);
            return true;
        }

        #endregion

        #region Sequences

        /// <summary>Begins the sequence named by the model's SeqID value (or a release's name); false while the machine is busy.</summary>
        public bool Begin(object sequence)
        {
            lock (_gate)
            {
                if (_running || Milling)
                    return false;
                _sequence = sequence.ToString();
                _results[_sequence] = "NOT_COMPLETED";
                _running = true;
                _step = 1;
                _walk = null;
                _updateCount++;
            }
            return true;
        }

        /// <summary>Cancels the running sequence; false when none runs.</summary>
        public bool Cancel()
        {
            lock (_gate)
            {
                if (!_running)
                    return false;
                End("CANCELED");
            }
            return true;
        }

        /// <summary>The last begun sequence and its state; left as given before any was begun.</summary>
        public bool Sequence<TId, TState>(ref TId id, ref TState state) where TId : struct, Enum where TState : struct, Enum
        {
            lock (_gate)
            {
                if (_sequence == null)
                    return true;
                Answer(_sequence, ref id);
                return Answer(_running ? "RUNNING" : "COMPLETED", ref state);
            }
        }

        /// <summary>
        /// The step of a running sequence: a walk's step by name into the model's step enum, another
        /// sequence's as the n-th value of that enum; its first value when the sequence does not run.
        /// </summary>
        public bool Step<T>(object sequence, ref T step) where T : struct, Enum
        {
            var steps = (T[])Enum.GetValues(typeof(T));
            lock (_gate)
            {
                if (IsWalking(sequence))
                    return Answer(_walk[_step - 1].ToString(), ref step);
                step = steps[IsRunning(sequence) ? Math.Min(_step, steps.Length - 1) : 0];
            }
            return true;
        }

        public bool Step(Enum sequence, ref uint step, ref uint maxStep)
        {
            lock (_gate)
            {
                step = IsRunning(sequence) ? (uint)_step : 0;
                maxStep = SequenceSteps;
            }
            return true;
        }

        public bool RemainingSec(Enum sequence, ref uint sec)
        {
            lock (_gate) sec = IsRunning(sequence) ? (uint)((SequenceSteps + 1 - _step) * StepSec) : 0;
            return true;
        }

        /// <summary>The time a sequence (other than a walk) takes from its beginning.</summary>
        public bool RequiredSec(ref uint sec)
        {
            sec = SequenceSteps * StepSec;
            return true;
        }

        /// <summary>The result of the sequence's last run (NOT_COMPLETED while it runs, until a walk stands at its last step); left as given if it never ran.</summary>
        public bool Result<T>(Enum sequence, ref T result) where T : struct, Enum
        {
            lock (_gate)
            {
                if (_results.TryGetValue(sequence.ToString(), out var name))
                    Answer(AtWalksEnd(sequence) ? "SUCCESS" : name, ref result);
            }
            return true;
        }

        /// <summary>Whether the sequence's last run succeeded.</summary>
        public bool Succeeded(Enum sequence)
        {
            lock (_gate) return _results.TryGetValue(sequence.ToString(), out var result) && result == "SUCCESS";
        }

        private bool IsRunning(object sequence)
        {
            return _running && _sequence == sequence.ToString();
        }

        /// <summary>Ends the running sequence; one that succeeds is no longer required.</summary>
        private void End(string result)
        {
            if (result == "SUCCESS" && _values.ContainsKey(Requirement(_sequence)))
                Set(Requirement(_sequence), false);
            _results[_sequence] = result;
            _running = false;
            _step = 0;
            _updateCount++;
        }

        /// <summary>The key of the requirement of a sequence (AUTOMATIC_CORRECTION: AutomaticCorrectionRequirement).</summary>
        private static string Requirement(string sequence)
        {
            return string.Concat(sequence.Split('_').Select(word => word.Substring(0, 1) + word.Substring(1).ToLowerInvariant())) + "Requirement";
        }

        #endregion

        #region Walks: sequences whose steps wait for the program

        // A walk is a begun sequence that goes through the steps its wrapper lists, one a status
        // poll (_step counts them from 1), and stays at each step that waits for the program (a
        // go-ahead, a confirmation) until the program answers it (Proceed); at its last step it
        // reports SUCCESS, as the program waits for that result there without polling the status,
        // and it completes at the next poll. It is the running sequence of Begin, so Sequence,
        // Step, Result, Cancel and the statuses answer for it as for any other.
        private Enum[] _walk;
        private Enum[] _waits;

        /// <summary>Begins the sequence as a walk through steps that stays at each of waits until answered.</summary>
        public bool Begin(object sequence, Enum[] steps, params Enum[] waits)
        {
            lock (_gate)
            {
                if (!Begin(sequence))
                    return false;
                _walk = steps;
                _waits = waits;
            }
            return true;
        }

        /// <summary>Moves a walk on from the step at; false unless the walk stands there.</summary>
        public bool Proceed(object sequence, Enum at)
        {
            lock (_gate)
            {
                if (!IsWalking(sequence) || !_walk[_step - 1].Equals(at))
                    return false;
                _updateCount++;
                if (++_step > LastStep)
                    End("SUCCESS");
            }
            return true;
        }

        /// <summary>Completes the running sequence with SUCCESS now, as when the program ends an operation the machine waits on.</summary>
        public bool Finish(Enum sequence)
        {
            lock (_gate)
            {
                if (!IsRunning(sequence))
                    return false;
                End("SUCCESS");
            }
            return true;
        }

        private bool IsWalking(object sequence)
        {
            return IsRunning(sequence) && _walk != null;
        }

        /// <summary>The step a running sequence completes after: a walk's last step, else SequenceSteps.</summary>
        private int LastStep => _walk?.Length ?? SequenceSteps;

        /// <summary>Whether a walk stands at a step that waits for the program.</summary>
        private bool Waiting => _walk != null && _waits.Contains(_walk[_step - 1]);

        /// <summary>Whether a walk stands at its last step, one that waits for nothing.</summary>
        private bool AtWalksEnd(Enum sequence)
        {
            return IsWalking(sequence) && _step == _walk.Length && !Waiting;
        }

        /// <summary>
        /// The state of a release that the machine walks on its own (by name, e.g.
        /// EMERGENCY_ADAPTER_RELEASE) while it is required: the walk begins, as soon as the machine
        /// is free, once the program reads it, and goes through the state enum's values after its
        /// first (idle) one, staying at each of waits until the program answers it (Proceed); the
        /// idle value when the release does not run.
        /// </summary>
        public bool Release<T>(string release, ref T state, params Enum[] waits) where T : struct, Enum
        {
            lock (_gate)
            {
                bool required = false;
                if (Get(Requirement(release), ref required) && required && !IsRunning(release))
                    Begin(release, Enum.GetValues(typeof(T)).Cast<Enum>().Skip(1).ToArray(), waits);
                return Step(release, ref state);
            }
        }

        #endregion

        #region Error log and system report

        // The machine keeps the errors it stopped on, the newest first with their UTC time, and
        // answers them under the keys its wrappers read (ErrorLogCount, ErrorLog<index>). Its error
        // log and its system report, renewed with the program's name and version, are also the
        // files errorlog.txt and systemreport.txt of the model's support folder.
        private readonly List<object[]> _errorLog = new List<object[]>();

        private bool KeepError(ushort id, ushort param)
        {
            lock (_gate)
            {
                _errorLog.Insert(0, new object[] { DateTime.UtcNow, id, param });
                for (int index = 0; index < _errorLog.Count; index++)
                    Set("ErrorLog" + index, _errorLog[index]);
                Set("ErrorLogCount", (uint)_errorLog.Count);
                return WriteSupportFile("errorlog.txt", _errorLog.Select(error => $"{error[0]:yyyy/MM/dd HH:mm:ss} {error[1]:X4}-{error[2]:X4}"));
            }
        }

        public bool UpdateSystemReport(string appName, string version)
        {
            return Report(appName + " " + version);
        }

        /// <summary>The system report: the lines given (the program's name and version), then the machine's own.</summary>
        private bool Report(params string[] head)
        {
            string serialNumber = null;
            Get("ProductSerialNumber", ref serialNumber);
            var report = head.Concat(new[] { "Model: " + _model, "Serial number: " + serialNumber }).ToArray();
            return Set("SystemReport", string.Join("\r\n", report)) && WriteSupportFile("systemreport.txt", report);
        }

        private bool WriteSupportFile(string name, IEnumerable<string> lines)
        {
            string folder = null;
            Folder("Support", ref folder);
            File.WriteAllLines(Path.Combine(folder, name), lines);
            return true;
        }

        #endregion
    }
}
