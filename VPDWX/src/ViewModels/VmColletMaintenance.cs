/*
 * Backs the collet maintenance dialog with only a title, built from a string-table entry and the
 * machine's printer name; Initialize does nothing, and the Title setter notifies on every
 * assignment.
 */
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
	public class VmColletMaintenance : ViewModelBase
	{
		private readonly MillingMachine _machine;
		private string _title = string.Empty;

		public VmColletMaintenance(MillingMachine millingMachine)
		{
			_machine = millingMachine;
			this.Title = StringTable.Get(
			StringTable.TableType.MaintenanceTable,
			"Maintenance_ColletTitle") + " - " + _machine.PrinterName;
		}
		public void Initialize()
		{
		}

		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				RaisePropertyChanged("Title");
			}
		}
	}
}
