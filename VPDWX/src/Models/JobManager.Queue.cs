using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace VPDWX.Models
{
    public abstract partial class JobManager
    {
        /// <summary>
        /// The milling data read from the files last output, until their jobs appear in the queue.
        /// </summary>
        private List<MillingDataInfo> _outputMillingDataInfoList = new List<MillingDataInfo>();

        /// <summary>
        /// Brings JobList in line with the machine's queue, in the machine's order: a job the
        /// machine no longer holds leaves, a new one joins with the milling data of its file, and
        /// each takes the machine's state and times and what may be done with it. A changed state
        /// reaches OnJobStateChangedEvent.
        /// </summary>
        private bool SyncJobs()
        {
            uint count = 0;
            if (!(_controller?.GetProcessingJobCount(out count) ?? false))
            {
                return false;
            }

            var jobs = new List<Job>();
            for (uint index = 0; index < count; index++)
            {
                JobInfo info;
                if (!_controller.GetProcessingJobInfo(index, out info))
                {
                    return false;
                }
                var job = new Job
                {
                    ID = info.JobID,
                    Name = info.JobName,
                    State = info.JobState,
                    QueueIndex = (int)index,
                    EstimatedTime = TimeSpan.FromSeconds(info.EstimatedSec),
                    RemainingTime = TimeSpan.FromSeconds(info.RemainingSec),
                };
                UpdateJobProperties(ref job);
                jobs.Add(job);
            }

            foreach (var gone in JobList.Where(listed => jobs.All(job => job.ID != listed.ID)).ToList())
            {
                gone.JobStateChangedEvent -= OnJobStateChangedEvent;
                JobList.Remove(gone);
            }
            for (int index = 0; index < jobs.Count; index++)
            {
                var listed = JobList.FirstOrDefault(job => job.ID == jobs[index].ID);
                if (listed == null)
                {
                    listed = new Job();
                    SetMillingDataInformation(listed, jobs[index].Name);
                    listed.JobStateChangedEvent += OnJobStateChangedEvent;
                    JobList.Add(listed);
                }
                jobs[index].CopyTo(listed);
                int at = JobList.IndexOf(listed);
                if (at != index)
                {
                    JobList.Move(at, index);
                }
            }
            // The shown job rows follow the jobs' states, which change in place above.
            RaisePropertyChanged(nameof(JobList));
            return true;
        }

        /// <summary>
        /// Keeps the milling data of the files being output, and gives it to those of their jobs
        /// the queue already holds.
        /// </summary>
        protected void SetJobMillingDataInformation(List<MillingDataInfo> millingDataInfoList)
        {
            _outputMillingDataInfoList = millingDataInfoList;
            foreach (var job in JobList.Where(job => job.MillingDataInformation == null))
            {
                SetMillingDataInformation(job, job.Name);
            }
        }

        /// <summary>
        /// The machine names a job after its file; the file output last under that name is taken.
        /// </summary>
        private void SetMillingDataInformation(Job job, string jobName)
        {
            var info = _outputMillingDataInfoList.LastOrDefault(data => Path.GetFileName(data.MillingFilePath) == jobName);
            if (info == null)
            {
                return;
            }
            job.MillingDataInformation = info;
            job.MillingFile = info.MillingFilePath;
            job.MillingId = info.MillingId;
            job.Applications = info.Applications;
        }

        /// <summary>
        /// A job can be cancelled while one is in progress and milling, paused or stopped by an
        /// error.
        /// </summary>
        private bool GetWhetherCancelIsPossible()
        {
            return 0 <= CurrentIndex
                && (_operationStatus == OperationStatus.MILLING || _operationStatus == OperationStatus.PAUSE || _operationStatus == OperationStatus.ERROR);
        }

        /// <summary>
        /// Jobs wait in the queue while the cover is open.
        /// </summary>
        private bool GetIsOutputAtOpeningCover()
        {
            return _simpleStatus == SimpleStatus.COVEROPEN && JobList.Any(job => job.State == JobState.PREPROCESSED);
        }

        /// <summary>
        /// Deletes the job at the queue index, if its state lets it be deleted (CanDelete).
        /// </summary>
        public bool Delete(int index)
        {
            var job = JobList.FirstOrDefault(listed => listed.QueueIndex == index);
            if (job == null || !job.CanDelete)
            {
                return false;
            }
            return _controller?.DeleteProcessingJob((uint)index) ?? false;
        }
    }
}
