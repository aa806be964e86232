// Stand-in for the Windows print spooler (a host service, reached through winspool): the printers
// and Standard TCP/IP ports that the machine settings (VmLANWindow, VmIPWindow) and Model's machine
// list use. It keeps in memory the ports and printers it is given: a port's address by port name,
// and each printer's port and the printer it was cloned from, which the machines' controller
// library (stubs/NativeControllers) lists as a printer of the same machine. Printer names compare
// without case, as the spooler's do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace VPDWX.Utilities
{
    public static class WinSpool
    {
        private static readonly Dictionary<string, IPAddress> Ports = new Dictionary<string, IPAddress>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, string> PrinterPorts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, string> PrinterSources = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Adds a TCP/IP port, or points an existing one at the address; isChange tells whether anything changed.</summary>
        public static bool AddTCPIPPort(string portName, IPAddress ipAddress, out bool isChange)
        {
            isChange = false;
            if (string.IsNullOrEmpty(portName) || ipAddress == null)
            {
                return false;
            }
            lock (Ports)
            {
                isChange = !Ports.TryGetValue(portName, out var current) || !current.Equals(ipAddress);
                Ports[portName] = ipAddress;
            }
            return true;
        }

        /// <summary>Adds a printer on a TCP/IP port, set up as the source printer (its driver is the host's); false when the port is unknown or the name is taken.</summary>
        public static bool CloneIPPrinter(string sourcePrinterName, string portName, string newPrinterName)
        {
            if (string.IsNullOrEmpty(sourcePrinterName) || string.IsNullOrEmpty(newPrinterName))
            {
                return false;
            }
            lock (Ports)
            {
                if (!Ports.ContainsKey(portName ?? string.Empty) || PrinterPorts.ContainsKey(newPrinterName))
                {
                    return false;
                }
                PrinterPorts[newPrinterName] = portName;
                PrinterSources[newPrinterName] = sourcePrinterName;
                return true;
            }
        }

        /// <summary>The printers that were cloned, in the order they were added.</summary>
        public static string[] GetClonedPrinterNames()
        {
            lock (Ports)
            {
                return PrinterSources.Keys.ToArray();
            }
        }

        /// <summary>The printer that the printer was cloned from; null for a printer that is no clone.</summary>
        public static string GetSourcePrinterName(string printerName)
        {
            lock (Ports)
            {
                return printerName != null && PrinterSources.TryGetValue(printerName, out var source) ? source : null;
            }
        }

        public static bool ExistPrinterName(string printerName)
        {
            lock (Ports)
            {
                return printerName != null && PrinterPorts.ContainsKey(printerName);
            }
        }

        /// <summary>The address of the printer's TCP/IP port; false (and 0.0.0.0) when the printer is not on one.</summary>
        public static bool GetIPAddress(string printerName, out IPAddress ipAddress)
        {
            ipAddress = new IPAddress(0);
            lock (Ports)
            {
                if (printerName == null || !PrinterPorts.TryGetValue(printerName, out var portName) || !Ports.TryGetValue(portName, out var address))
                {
                    return false;
                }
                ipAddress = address;
                return true;
            }
        }

        /// <summary>The name itself when no printer has it, else the name with the first free " (n)" from 2 on.</summary>
        public static bool GetUniquePrinterName(string printerName, out string uniquePrinterName)
        {
            uniquePrinterName = null;
            if (string.IsNullOrEmpty(printerName))
            {
                return false;
            }
            lock (Ports)
            {
                uniquePrinterName = printerName;
                for (var number = 2; PrinterPorts.ContainsKey(uniquePrinterName); number++)
                {
                    uniquePrinterName = $"{printerName} ({number})";
                }
            }
            return true;
        }

        /// <summary>Points the printer's TCP/IP port at the address; false when the printer is not on one.</summary>
        public static bool SetPortIPAddress(string printerName, IPAddress ipAddress)
        {
            lock (Ports)
            {
                if (ipAddress == null || printerName == null || !PrinterPorts.TryGetValue(printerName, out var portName))
                {
                    return false;
                }
                Ports[portName] = ipAddress;
                return true;
            }
        }
    }
}
