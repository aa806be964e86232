/*
 * Sends events, page views, traces and exceptions to Application Insights through one shared
 * TelemetryClient built when the class is first used. The instrumentation key is chosen by system
 * region at that moment, and every tracking call stamps the current company name and ID on the
 * client context before sending. Each item is flushed right away, so nothing waits in a batch. The
 * Enabled flag stops the tracking calls, but Flush still runs.
 */
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.ApplicationInsights.WindowsServer.TelemetryChannel;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Reflection;

namespace JalreTra.Cloud.Azure
{
  public static class ApplicationInsightsTelemetry
  {
    public static bool Enabled
    {
      get;
      set;
    } = true;

    /// <summary>
    /// Created by the static initializer, so the region is checked only once per process and a
    /// later region change keeps the first key.
    /// </summary>
    private static readonly TelemetryClient _telemetryClient = CreateAppInsightsClient();

    private const string _TelemetryKey_AzureCloud = "<instrumentation-key-azure-cloud>";
    private const string _TelemetryKey_AzureChinaCloud = "<instrumentation-key-azure-china-cloud>";

    private static string TelemetryKey => Utilities.WindowsSystemRegionSettings.IsSystemRegionChina ? _TelemetryKey_AzureChinaCloud : _TelemetryKey_AzureCloud;

    private static TelemetryClient CreateAppInsightsClient()
    {
      TelemetryConfiguration config = new TelemetryConfiguration();
      config.InstrumentationKey = TelemetryKey;
      config.TelemetryChannel = new ServerTelemetryChannel();
      // With a debugger attached, DeveloperMode makes the channel send items without buffering.
      config.TelemetryChannel.DeveloperMode = Debugger.IsAttached;

      TelemetryClient client = new TelemetryClient(config);

      client.Context.Component.Version = Assembly.GetEntryAssembly()?.GetName()?.Version?.ToString();
      client.Context.Session.Id = Guid.NewGuid().ToString(); // セッションIDはアプリケーション起動毎にGUIDで採番。
      client.Context.Device.OperatingSystem = Environment.OSVersion.ToString(); // OSの情報はアプリケーション起動後変更されない前提。

      return client;
    }

    /// <summary>
    /// Reassigned on every call, so a change of company shows up on the next item sent.
    /// </summary>
    private static TelemetryClient GetUpdatedAppInsightsClient()
    {
      _telemetryClient.Context.User.Id = Utilities.CyneviaAccountManager.CompanyName;
      _telemetryClient.Context.User.AuthenticatedUserId = Utilities.CyneviaAccountManager.CompanyId;

      return _telemetryClient;
    }

    public static void TrackEvent(string key, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null)
    {
      if (Enabled)
      {
        GetUpdatedAppInsightsClient().TrackEvent(key, properties, metrics);
        Flush();
      }
    }

    public static void TrackPageView(string message)
    {
      if (Enabled)
      {
        GetUpdatedAppInsightsClient().TrackPageView(message);
        Flush();
      }
    }

    public static void TrackTrace(string message, SeverityLevel severityLevel = SeverityLevel.Information)
    {
      if (Enabled)
      {
        GetUpdatedAppInsightsClient().TrackTrace(message, severityLevel);
        Flush();
      }
    }

    public static void TrackException(Exception ex)
    {
      // A null exception is ignored instead of being wrapped in ExceptionTelemetry.
      if ((ex != null) && Enabled)
      {
        var et = new ExceptionTelemetry(ex);
        GetUpdatedAppInsightsClient().TrackException(et);
        Flush();
      }
    }

    /// <summary>
    /// Does not check Enabled, and it also refreshes the user fields before flushing.
    /// </summary>
    internal static void Flush()
    {
      GetUpdatedAppInsightsClient().Flush();
    }
  }
}
