/*
 * Sends milling, maintenance, material and bur records to a remote function endpoint as JSON. Each
 * method builds a body stamped with the company id from CyneviaAccountManager and a UTC creation
 * time. It serializes the body with Newtonsoft.Json and posts it through FunctionsInvoker.POST,
 * with its own function name and the shared Dwindex key. Exceptions inside each try block go to
 * ApplicationInsightsTelemetry and the debug log instead of the caller, so callers get only a
 * bool. The methods keep no shared state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using VPDWX.Models;
using Newtonsoft.Json;
using JalreTra.Cloud.Azure;
using JalreTra.Utilities;

namespace VPDWX.Utilities
{
	public static class DwindexUtility
	{
		static DwindexUtility()
		{

		}

		/// <summary>
		/// Returns false for a null job, for a missing milling info, or for an empty-Guid
		/// MillingId. When the info passes these checks, the method fills DeviceId, UserId,
		/// JobResult and Created on that same info object before serializing it.
		/// </summary>
		public static bool UploadMillingDataInfo(Job job, string deviceId)
		{
			if (job == null)
			{
				return false;
			}

			Utility.DebugPrint("MillingMachine", $"{nameof(UploadMillingDataInfo)}({job.QueueIndex}, {job.JobResult})");
			Utility.DebugPrint("MillingMachine", string.Format("jobId = {0}", job.ID));
			var MillingDataInformation = job?.MillingDataInformation;

			var data = MillingDataInformation;
			// A missing info yields the same string as an empty-Guid id, so a single comparison
			// rejects both.
			var millingId = data?.MillingId ?? Guid.Empty.ToString();
			if (millingId == Guid.Empty.ToString())
			{
				return false;
			}

			bool isSuccess = false;
			try
			{
				// 成功した時はDBに送る
				if (MillingDataInformation.JobResult == MillingDataInfo.JobResultEnum.Succeeded)
				{
					data.DeviceId = deviceId;
					data.UserId = CyneviaAccountManager.CompanyId;             // ユーザーIDの設定
					data.JobResult = job.JobResult;
					data.Created = DateTime.UtcNow;
					var json = JsonConvert.SerializeObject(data);
					var function = "SetElement";

					string key = FunctionsInvoker.KEY_DwindexFunctions;
					var query = new NameValueCollection();
					// Item1 of the tuple returned by POST becomes the method's result, so a
					// request that completes but reports failure also returns false.
					isSuccess = FunctionsInvoker.POST(FunctionsInvoker.FUNCTION_URL_DWXINDEX, function, key, query, json, true).Item1;
					Utility.DebugPrint("MillingMachine", $"UploadMillingDataInfo is completed. {json}");
				}
				else
				{
					Utility.DebugPrint("MillingMachine", "JobResult is already reported.");
				}
			}
			catch (Exception ex)
			{
				ApplicationInsightsTelemetry.TrackException(ex);
				Utility.DebugPrint("Model.MillingMachine", $"{nameof(UploadMillingDataInfo)} Exception : " + ex.Message);
			}

			return isSuccess;
		}

		/// <summary>
		/// Dwindexにメンテナンス情報をアップロードする
		/// </summary>
		/// <param name="maintenanceId"></param>
		/// <param name="maintenanceResult"></param>
		/// <returns></returns>
		public static bool UploadMaintenanceLogInfo(MaintenanceId maintenanceId, MaintenanceResult maintenanceResult,
			string deviceId, string parameter1 = "", string parameter2 = "", string parameter3 = "")
		{
			var function = "SetMaintenanceLogs";

			string key = FunctionsInvoker.KEY_DwindexFunctions;
			var query = new NameValueCollection();
			bool ret = false;
			try
			{
				// DWXIndexにアップロード
				var body = JsonConvert.SerializeObject(new
				{
					UserId = CyneviaAccountManager.CompanyId,
					logs = new[]
						{
					new
					{
						MachineName=deviceId,
						Timestamp=DateTime.Now.ToString(),
						Id=maintenanceId,
						Result=maintenanceResult,
						Parameter1=parameter1,
						Parameter2=parameter2,
						Parameter3=parameter3
					}
				},
					created = DateTime.UtcNow,
				});
				ret = FunctionsInvoker.POST(FunctionsInvoker.FUNCTION_URL_DWXINDEX, function, key, query, body, true).Item1;

			}
			catch (Exception ex)
			{
				ApplicationInsightsTelemetry.TrackException(ex);
				Utility.DebugPrint("Model.MillingMachine", $"{nameof(UploadMaintenanceLogInfo)} Exception : " + ex.Message);
			}

			return ret;
		}

		/// <summary>
		/// マテリアル情報をDBに送る
		/// </summary>
		public static bool UploadMaterialInformation(IEnumerable<MillingDataInfo> dataList)
		{
			// An empty sequence counts as success and sends no request. Count() runs before the
			// try block, so an exception from enumerating dataList reaches the caller.
			if (dataList.Count() <= 0) return true;

			var body = new
			{
				Materials = new List<object>(),
				UserId = CyneviaAccountManager.CompanyId,
				created = DateTime.UtcNow
			};

			// Each item becomes an anonymous object with four fields. Materials is a List<object>
			// so that these anonymous objects can be added to it.
			foreach (var item in dataList)
			{
				body.Materials.Add(
					new
					{
						Type = item.MaterialType,
						ProductName = item.MaterialProductName,
						Size = item.MaterialSize,
						Shape = item.MaterialShape,
					});
			}

			var function = "SetMaterials";
			string key = FunctionsInvoker.KEY_DwindexFunctions;
			var query = new NameValueCollection();
			try
			{
				var json = JsonConvert.SerializeObject(body);
				var ret = FunctionsInvoker.POST(FunctionsInvoker.FUNCTION_URL_DWXINDEX, function, key, query, json, true);
				Utility.DebugPrint("MillingMachine", $"SetMaterials is completed. {json}");
			}
			catch (Exception ex)
			{
				ApplicationInsightsTelemetry.TrackException(ex);
				Utility.DebugPrint("MillingMachine", "SetMaterials Exception : " + ex.Message);
				return false;
			}

			// Here true means only that serialization and the POST call returned without throwing.
			return true;
		}

		public static bool UploadBurInformation(List<MillingBurInformation> millingBurList)
		{
			try
			{
				// The projection runs inside the try block, so a null list or a null element ends
				// in the catch and returns false.
				var body = new
				{
					UserId = CyneviaAccountManager.CompanyId,
					Bur = millingBurList.Select(bur => new { Name = bur.Name, LifeTime = bur.LifeTime }).ToArray(),
					created = DateTime.UtcNow,
				};

				var function = "SetBurs";
				string key = FunctionsInvoker.KEY_DwindexFunctions;
				var query = new NameValueCollection();
				var json = JsonConvert.SerializeObject(body);
				var ret = FunctionsInvoker.POST(FunctionsInvoker.FUNCTION_URL_DWXINDEX, function, key, query, json, false);
			}
			catch (Exception ex)
			{
				ApplicationInsightsTelemetry.TrackException(ex);
				Utility.DebugPrint("MillingMachine", "SetBurs Exception : " + ex.Message);
				return false;
			}

			// As with materials, true means only that the POST call returned without throwing.
			return true;
		}
	}
}
