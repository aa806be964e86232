using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JalreTra.Utilities;
using Livet.EventListeners;
using VPDWX.Models;

namespace VPDWX.ViewModels
{
    public abstract partial class MillingMachineViewModel
    {
        /// <summary>
        /// Subscribes this panel's handlers to a machine, its job manager, its maintenance status,
        /// its camera and its ATC magazine. The main window hands each machine to the panel of its
        /// model; the handlers then act for any machine (mails, camera, logs) and refresh the panel
        /// only for the machine it shows. The subscriptions end with CompositeDisposable.
        /// </summary>
        public virtual void InitializeEventListener(MillingMachine millingMachine)
        {
            CompositeDisposable.Add(new PropertyChangedEventListener(millingMachine)
            {
                { () => millingMachine.OperationStatus, OnOperationStatusChanged },
                { () => millingMachine.SimpleStatus, OnSimpleStatusChanged },
                { () => millingMachine.IsErrorOccur, OnIsErrorOccurChanged },
                { () => millingMachine.IsMillingCanceled, OnIsMillingCanceledChanged },
                { () => millingMachine.IsDataTransferring, OnIsDataTransferringChanged },
                { () => millingMachine.SpindleSpeed, OnSpindleSpeedChanged },
                { () => millingMachine.CurrentStockerNumber, OnCurrentStockerNumberChanged },
                { () => millingMachine.IsRequirementSpindleRunIn, OnIsRequirementSpindleRunInChanged },
            });

            CompositeDisposable.Add(new PropertyChangedEventListener(millingMachine.JobManager)
            {
                { () => millingMachine.JobManager.JobList, OnJobManagerJobListChanged },
            });
            CompositeDisposable.Add(new CollectionChangedEventListener(millingMachine.JobManager.JobList)
            {
                OnJobManagerJobListCollectionChanged
            });

            MillingMachine.CMaintenanceStatus maintenanceStatus = millingMachine.MaintenanceStatus;
            CompositeDisposable.Add(new PropertyChangedEventListener(maintenanceStatus)
            {
                { () => maintenanceStatus.ID, OnMaintenanceStatusIDChanged },
                { () => maintenanceStatus.State, OnMaintenanceStateChanged },
                { () => maintenanceStatus.SpindleRunInStep, OnSpindleRunInStepChanged },
                { () => maintenanceStatus.RemainingSec, OnMaintenanceRemainingSecondsChanged },
                { () => maintenanceStatus.LastResult, (sender, eventArgs) => OnMaintenanceResultChanged(millingMachine) },
            });

            DWXCamera camera = millingMachine.Camera;
            camera.ErrorVideoUploadCompletedEvent += OnErrorVideoUploadCompletedEvent;
            CompositeDisposable.Add(new Unsubscription(() => camera.ErrorVideoUploadCompletedEvent -= OnErrorVideoUploadCompletedEvent));

            ATCMagazineInfoManager magazine = millingMachine.ATCMagazineInfoManager;
            foreach (MillingBurStockerInformation stocker in magazine.MillingBurStockerInformations)
            {
                CompositeDisposable.Add(new PropertyChangedEventListener(stocker)
                {
                    { () => stocker.TypeNumber, OnMillingBurStockerTypeNumberChanged },
                    { () => stocker.SubIndex, OnMillingBurStockerSubIndexChanged },
                    { () => stocker.ToolNumber, OnMillingBurToolNumberChanged },
                    { () => stocker.IsOptimal, OnMillingBurIsOptimalChanged },
                });
            }
            foreach (MillingBurInformation bur in magazine.MillingBurInformations)
            {
                CompositeDisposable.Add(new PropertyChangedEventListener(bur)
                {
                    { () => bur.Name, OnMillingBurNameChanged },
                    { () => bur.LifeTime, OnMillingBurLifeTimeChanged },
                });
                CompositeDisposable.Add(new CollectionChangedEventListener(bur.WorkTime) { OnMillingBurWorkTimeChanged });
                CompositeDisposable.Add(new CollectionChangedEventListener(bur.IsNearLifeTime) { OnMillingBurIsNearLifeTimeChanged });
                CompositeDisposable.Add(new CollectionChangedEventListener(bur.IsOverLifeTime) { OnMillingBurIsOverLifeTimeChanged });
            }
        }

        /// <summary>
        /// A sequence that ended with a result is reported by mail when it is one the user is told
        /// of (automatic correction, tool change test, spindle run-in); the V2 mail goes only while
        /// signed in, as the other V2 mails do.
        /// </summary>
        private void OnMaintenanceResultChanged(MillingMachine millingMachine)
        {
            if (millingMachine.MaintenanceStatus.LastResult == MaintenanceResult.NOT_COMPLETED
                || !IsNotificationTargetMaintenance(millingMachine.MaintenanceStatus.ID))
            {
                return;
            }

            _ = Task.Run(() =>
            {
                SendMaintenanceResultMail(millingMachine);
                if (CyneviaAccountManager.IsSignedIn)
                {
                    SendMaintenanceResultMailV2(millingMachine);
                }
            });
        }

        /// <summary>
        /// Brings the shown rows in line with the machine's jobs, then asks the skip command again.
        /// </summary>
        protected void UpdateJobStatus()
        {
            JobRows.Update(JobList, _millingMachine.JobManager.JobList);
            JobSkipCommand.RaiseCanExecuteChanged();
        }

        protected bool CanJobSkip()
        {
            return JobRows.CanSkip(JobList);
        }

        /// <summary>
        /// The job list's rules, on the rows alone.
        /// </summary>
        public static class JobRows
        {
            /// <summary>
            /// One row a job, in queue order, so a row's index is the job's queue index
            /// (DeleteJobItem passes it on); only rows that differ are replaced.
            /// </summary>
            public static void Update(IList<JobFileInformation> rows, IEnumerable<Job> jobs)
            {
                JobFileInformation[] wanted = jobs.ToArray()
                    .Select(job => new JobFileInformation(job.State, job.Name) { CanDelete = job.CanDelete, CanSkip = job.CanSkip })
                    .ToArray();

                for (int index = 0; index < wanted.Length; index++)
                {
                    if (index == rows.Count)
                    {
                        rows.Add(wanted[index]);
                    }
                    else if (rows[index] != wanted[index])
                    {
                        rows[index] = wanted[index];
                    }
                }
                while (rows.Count > wanted.Length)
                {
                    rows.RemoveAt(rows.Count - 1);
                }
            }

            /// <summary>
            /// A job can be skipped while a row allows it: the job in progress when the machine
            /// stopped with an error and does not buffer data.
            /// </summary>
            public static bool CanSkip(IEnumerable<JobFileInformation> rows)
            {
                return rows.ToArray().Any(row => row.CanSkip);
            }
        }

        /// <summary>
        /// Ends an event subscription that no listener class covers.
        /// </summary>
        private sealed class Unsubscription : IDisposable
        {
            private Action _unsubscribe;

            public Unsubscription(Action unsubscribe)
            {
                _unsubscribe = unsubscribe;
            }

            public void Dispose()
            {
                _unsubscribe?.Invoke();
                _unsubscribe = null;
            }
        }
    }
}
