/*
 * Builds subject and body text for mails about milling completion, errors, error videos and
 * maintenance results. Fixed wording comes from StringTable and machine status text from
 * MessageStringBuilder. Every subject uses one shared format: printer name, serial number in
 * parentheses, then a status phrase. Error bodies show a hexadecimal code pair and the message
 * that ErrorDictionary gives for it. If reading completed jobs throws, the exception goes to
 * telemetry and the body is built without the job list.
 */
using System;
using System.Collections.Generic;
using VPDWX.Utilities;
using JalreTra.Cloud.Azure;

namespace VPDWX.Models.MailServices
{
    /// <summary>
    /// メールに記載する文章を作る
    /// </summary>
    internal static class MailStringBuilder
    {
        /// <summary>
        /// Index 0 takes the printer name, 1 the serial number and 2 the status phrase; printer
        /// "P1", serial "123" and phrase "Finish" give "P1(123) Finish".
        /// </summary>
        private static readonly string _mailTitleFormat = "{0}({1}) {2}";

        /// <summary>
        /// ミリング完了メールの文章を作る
        /// </summary>
        /// <param name="millingMachine"></param>
        /// <returns></returns>
        public static string GetMillingFinishedMailBody(MillingMachine millingMachine)
        {
            string body = string.Empty;

            // Starts as an empty list so a failed fetch below still leaves something to format.
            List<Job> completed_jobs = new List<Job>();

            try
            {
                // If this throws, the empty list stays, so the mail still carries the maintenance
                // section.
                completed_jobs = millingMachine.GetCompletedJobs();
            }
            catch (Exception ex)
            {
                ApplicationInsightsTelemetry.TrackException(ex);
            }

            // Returns an empty string for a null or empty list, which drops the whole job section
            // below.
            string job_list_string = JobListToJobNamesString(completed_jobs);

            // The heading, the job lines and a trailing newline are added only when at least one
            // job was listed.
            if (!string.IsNullOrEmpty(job_list_string))
            {
                body += StringTable.Get("MailBodyTable", "MailBody_FinishedJob");
                body += "\n";
                body += job_list_string;
                body += "\n";
            }

            // Appended in every case, whether or not a job list came before it.
            body += MessageStringBuilder.GetRequiredMaintenanceString(millingMachine, true);

            return body;
        }

        /// <summary>
        /// エラーメールの本文
        /// </summary>
        /// <param name="errorInformation"></param>
        /// <param name="isPreparingVideo"></param>
        /// <returns></returns>
        public static string GetErrorMailBody(ErrorInformation errorInformation, bool isPreparingVideo)
        {
            string body = string.Empty;

            // The file name and a blank line lead the body only when the error names a milling
            // file.
            if (!string.IsNullOrEmpty(errorInformation.MillingFileName))
            {
                body += errorInformation.MillingFileName;
                body += "\n\n";
            }

            body += StringTable.Get("MailBodyTable", "MailBody_ErrorOccur");
            body += "\n\n";
            // ID and Parameter are cast to uint to fit GetErrorMessage, which prints them as
            // hexadecimal.
            body += GetErrorMessage(errorInformation.Model, (uint)errorInformation.ID, (uint)errorInformation.Parameter);

            // When an error video is still being prepared, a notice line is added at the end.
            if (isPreparingVideo)
            {
                body += "\n";
                body += StringTable.Get("MainTable", "Main_ErrorVideoPreparation");
            }

            return body;
        }

        /// <summary>
        /// エラービデオメールの本文
        /// </summary>
        /// <param name="modelName"></param>
        /// <param name="errorId"></param>
        /// <param name="errorParameter"></param>
        /// <param name="errorVideoUrl"></param>
        /// <returns></returns>
        public static string GetErrorVideoMailBody(string modelName, uint errorId, uint errorParameter, string errorVideoUrl)
        {

            string body = string.Empty;

            body += StringTable.Get("MailBodyTable", "MailBody_ErrorOccur");
            body += "\n\n";
            body += GetErrorMessage(modelName, errorId, errorParameter);
            // The URL follows a blank line only when it is not null or empty.
            body += string.IsNullOrEmpty(errorVideoUrl) ? string.Empty : "\n\n" + errorVideoUrl;
            
            return body;
        }

        /// <summary>
        /// メンテナンス実行結果メールの文章
        /// </summary>
        /// <param name="millingMachine"></param>
        /// <returns></returns>
        public static string GetMaintenanceResultMailBody(MillingMachine millingMachine)
        {
            // The last maintenance result supplies a format string, and any {0} in it receives the
            // maintenance sequence text.
            return string.Format(millingMachine.MaintenanceStatus.LastResult.MaintenanceResultFormat(),
                                 MessageStringBuilder.GetMaintenanceSequenceString(millingMachine));
        }

        /// <summary>
        /// ミリング完了メールの件名
        /// </summary>
        /// <param name="millingMachine"></param>
        /// <returns></returns>
        public static string GetMillingFinishedMailSubject(MillingMachine millingMachine)
        {
            // The finish status word plus the sub-status text form the third part of the title
            // format.
            string subject = StringTable.Get("StatusTable", "Status_Finish") + MessageStringBuilder.GetSubStatusString(millingMachine);

            return String.Format(_mailTitleFormat, millingMachine.PrinterName,
                                                   millingMachine.ProductSerialNumber,
                                                   subject);
        }

        /// <summary>
        /// エラーメールの件名
        /// </summary>
        /// <param name="millingMachine"></param>
        /// <returns></returns>
        public static string GetErrorMailSubject(MillingMachine millingMachine)
        {
            // The same as the finish subject, with the error status word in place of the finish
            // word.
            string subject = StringTable.Get("StatusTable", "Status_Error") + MessageStringBuilder.GetSubStatusString(millingMachine);

            return string.Format(_mailTitleFormat, millingMachine.PrinterName,
                                                   millingMachine.ProductSerialNumber,
                                                   subject);
        }

        /// <summary>
        /// Errorビデオメール件名
        /// </summary>
        /// <param name="millingMachine"></param>
        /// <returns></returns>
        public static string GetErrorVideoMailSubject(MillingMachine millingMachine)
        {
            // Builds the same text as GetErrorMailSubject for the same machine state.
            string subject = StringTable.Get("StatusTable", "Status_Error") + MessageStringBuilder.GetSubStatusString(millingMachine);

            return string.Format(_mailTitleFormat, millingMachine.PrinterName,
                                                   millingMachine.ProductSerialNumber,
                                                   subject);
        }

        /// <summary>
        /// メンテナンス実行結果メールの件名
        /// </summary>
        /// <param name="millingMachine"></param>
        /// <returns></returns>
        public static string GetMaintenanceResultMailSubject(MillingMachine millingMachine)
        {
            // The status part comes from the maintenance result instead of a fixed status word.
            string subject = MessageStringBuilder.GetMaintenanceResultString(millingMachine) + MessageStringBuilder.GetSubStatusString(millingMachine);

            return string.Format(_mailTitleFormat, millingMachine.PrinterName,
                                                   millingMachine.ProductSerialNumber,
                                                   subject);
        }

        private static string GetErrorMessage(string modelName, uint errorId, uint errorParameter)
        {
            string s;

            s = string.Empty;
            
            // Each number is printed as at least four uppercase hex digits; errorId 26 and
            // parameter 3 give "001A-0003 ", which is followed by the message text.
            s = s + $"{errorId:X4}-{errorParameter:X4} ";
            s = s + VPDWX.ViewModels.ErrorDictionary.GetErrorMessage(modelName, errorId, errorParameter);

            return s;
        }

        private static string JobListToJobNamesString(List<Job> jobs)
        {
            // A null list yields an empty string, so the caller skips the job section.
            if (jobs == null)
            {
                return string.Empty;
            }

            string tmp = string.Empty;

            foreach (var job in jobs)
            {
                // Each job becomes a "- name" line; jobs A and B give "- A\n- B\n".
                tmp = tmp + "- " + job.Name + "\n";
            }

            return tmp;
        }
    }
}
