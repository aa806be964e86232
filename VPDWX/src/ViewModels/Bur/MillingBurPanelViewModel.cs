/*
 * Holds the per-slot display state of a bur magazine panel as parallel observable collections that
 * share one index per stocker slot. The constructor fills each collection to the requested size.
 * The update methods read stocker and bur records from the ATCMagazineInfoManager and derive a use
 * rate, work time over life time. From that rate they write tool numbers, number brushes, tooltip
 * text, visibility and progress arcs into the matching slot. Update refreshes every aspect of
 * every slot, the plural Update methods refresh one aspect for all slots, and Clear resets
 * everything except the tool numbers.
 */
using System;
using System.Windows;
using System.Windows.Media;
using JalreTra.Cloud.Azure;
using JalreTra.Utilities;
using Livet;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels.Bur
{
	public class MillingBurPanelViewModel : ViewModel
	{
		/// <summary>
		/// Bounds every loop in this class; the collections get entries only in the constructor,
		/// using the value passed in at that time.
		/// </summary>
		private int _displayStockerSize;
		private ATCMagazineInfoManager _atcMagazineInfoManager;
		private ObservableSynchronizedCollection<uint> _stockerToolNumbers = new ObservableSynchronizedCollection<uint>();
		private ObservableSynchronizedCollection<SolidColorBrush> _stockerToolNumberColors = new ObservableSynchronizedCollection<SolidColorBrush>();
		private ObservableSynchronizedCollection<System.Windows.Visibility> _millingBurInformationVisibilities = new ObservableSynchronizedCollection<System.Windows.Visibility>();
		private ObservableSynchronizedCollection<CircularProgressBarInfo> _millingBurCircularProgressBarInfos = new ObservableSynchronizedCollection<CircularProgressBarInfo>();
		private ObservableSynchronizedCollection<string> _millingBurToolTipStrings = new ObservableSynchronizedCollection<string>();

		public MillingBurPanelViewModel(ATCMagazineInfoManager atcMagazineInfoManager, int DisplayStockerSize)
		{
			this._atcMagazineInfoManager = atcMagazineInfoManager;
			this._displayStockerSize = DisplayStockerSize;

			// One entry per slot is added to each collection, so later indexer writes replace
			// existing elements rather than append. The progress arc starts at Value 1 with the
			// unset color, while Clear later sets Value 0.
			for (int i = 0; i < this._displayStockerSize; i++)
			{
				this.StockerToolNumbers.Add(0);
				this.StockerToolNumberColors.Add(ColorDefinitions.ToolNumberColors.OptimalToolNumberColorBrush);
				this.MillingBurToolTipStrings.Add(string.Empty);
				this.MillingBurInformationVisibilities.Add(System.Windows.Visibility.Collapsed);
				this.MillingBurCircularProgressBarInfos.Add(new CircularProgressBarInfo() { Value = 1, StatusColor = ColorDefinitions.ArcProgressColors.UnsetColorBrush });
			}
		}

		public void Initialize()
		{

		}

		/// <summary>
		/// Changing this value raises the change notification but does not add or remove any
		/// collection entries.
		/// </summary>
		public int DisplayStockerSize
		{
			get { return this._displayStockerSize; }
			set
			{
				if (this._displayStockerSize != value)
				{
					this._displayStockerSize = value;
					RaisePropertyChanged(() => DisplayStockerSize);
				}
			}
		}

		/// <summary>
		/// Replacing the manager raises the change notification only; the display keeps old values
		/// until an update method runs.
		/// </summary>
		public ATCMagazineInfoManager ATCMagazineInfoManager
		{
			get { return this._atcMagazineInfoManager; }
			set
			{
				if (this._atcMagazineInfoManager != value)
				{
					this._atcMagazineInfoManager = value;
					RaisePropertyChanged(() => ATCMagazineInfoManager);

				}
			}
		}

		public ObservableSynchronizedCollection<uint> StockerToolNumbers
		{
			get { return this._stockerToolNumbers; }
			set
			{
				if (this._stockerToolNumbers != value)
				{
					this._stockerToolNumbers = value;
					RaisePropertyChanged(() => StockerToolNumbers);

				}
			}
		}

		public ObservableSynchronizedCollection<SolidColorBrush> StockerToolNumberColors
		{
			get { return this._stockerToolNumberColors; }
			set
			{
				if (this._stockerToolNumberColors != value)
				{
					this._stockerToolNumberColors = value;
					RaisePropertyChanged(() => StockerToolNumberColors);

				}
			}
		}

		public ObservableSynchronizedCollection<System.Windows.Visibility> MillingBurInformationVisibilities
		{
			get { return this._millingBurInformationVisibilities; }
			set
			{
				if (this._millingBurInformationVisibilities != value)
				{
					this._millingBurInformationVisibilities = value;
					RaisePropertyChanged(() => MillingBurInformationVisibilities);
				}
			}
		}

		public ObservableSynchronizedCollection<CircularProgressBarInfo> MillingBurCircularProgressBarInfos
		{
			get { return this._millingBurCircularProgressBarInfos; }
			set
			{
				if (this._millingBurCircularProgressBarInfos != value)
				{
					this._millingBurCircularProgressBarInfos = value;
					RaisePropertyChanged(() => MillingBurCircularProgressBarInfos);

				}
			}
		}

		public ObservableSynchronizedCollection<string> MillingBurToolTipStrings
		{
			get { return this._millingBurToolTipStrings; }
			set
			{
				if (this._millingBurToolTipStrings != value)
				{
					this._millingBurToolTipStrings = value;
					RaisePropertyChanged(() => MillingBurToolTipStrings);
				}
			}
		}

		/// <summary>
		/// Divides work seconds by life seconds, and a zero life time gives 0 instead of dividing.
		/// For example, 5400 / 6000 = 0.9, which is not above 0.9, so it stays out of the
		/// very-short band.
		/// </summary>
		private double CalculateUseRate(int stockerIndex)
		{
			double workTime = GetWorkTime(stockerIndex);
			double lifeTime = GetLifeTime(stockerIndex);
			return lifeTime != 0 ? workTime / lifeTime : 0;
		}

		/// <summary>
		/// TypeNumber and SubIndex are 1-based, and 0 in either means no tool is set. Subtracting 1
		/// from a uint 0 wraps to uint.MaxValue, which the int cast turns into -1, so the slot is
		/// reported as unset.
		/// </summary>
		private bool IsToolSetToStocker(int stockerIndex)
		{
			uint millingbur = (this._atcMagazineInfoManager.MillingBurStockerInformations[stockerIndex].TypeNumber) - 1;
			int subIndex = (int)(this._atcMagazineInfoManager.MillingBurStockerInformations[stockerIndex].SubIndex) - 1;
			if ((int)millingbur < 0 || subIndex < 0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// TypeNumber picks the bur record (1 selects index 0), and SubIndex picks the entry in
		/// that record's WorkTime array. An unset slot gives 0.
		/// </summary>
		private int GetWorkTime(int stockerIndex)
		{
			int burNumber = (int)(this._atcMagazineInfoManager.MillingBurStockerInformations[stockerIndex].TypeNumber) - 1;
			int subIndex = (int)(this._atcMagazineInfoManager.MillingBurStockerInformations[stockerIndex].SubIndex) - 1;
			if (burNumber < 0 || subIndex < 0)
			{
				return 0;
			}

			return this._atcMagazineInfoManager.MillingBurInformations[burNumber].WorkTime[subIndex];
		}

		/// <summary>
		/// LifeTime belongs to the bur type and is shared by all its sub-indexes, so only
		/// TypeNumber is checked.
		/// </summary>
		private int GetLifeTime(int stockerIndex)
		{
			int burNumber = (int)(this._atcMagazineInfoManager.MillingBurStockerInformations[stockerIndex].TypeNumber) - 1;

			if (burNumber < 0)
			{
				return 0;
			}

			return this._atcMagazineInfoManager.MillingBurInformations[burNumber].LifeTime;
		}

		/// <summary>
		/// Uses the same TypeNumber lookup as GetLifeTime and gives an empty name when no type is
		/// set.
		/// </summary>
		private string GetBurName(int stockerIndex)
		{
			int burNumber = (int)(this._atcMagazineInfoManager.MillingBurStockerInformations[stockerIndex].TypeNumber) - 1;

			if (burNumber < 0)
			{
				return string.Empty;
			}

			return this._atcMagazineInfoManager.MillingBurInformations[burNumber].Name;
		}

		/// <summary>
		/// 表示を更新する
		/// </summary>
		public void Update()
		{
			// Each slot is refreshed fully, with its number, tooltip, color and arc, before the
			// loop moves on to the next slot.
			for (int i = 0; i < this._displayStockerSize; i++)
			{
				UpdateStockerToolNumber(i);
				UpdateMillingBurToolTip(i);
				UpdateStockerToolNumberColor(i);
				UpdateMillingBurCircularProgressBarInfo(i);
			}
		}

		/// <summary>
		/// ツール番号を更新する
		/// </summary>
		public void UpdateStockerToolNumbers()
		{
			for (int i = 0; i < this._displayStockerSize; i++)
			{
				UpdateStockerToolNumber(i);
			}
		}

		/// <summary>
		/// ツール番号を更新する
		/// </summary>
		public void UpdateStockerToolNumber(int stockerIndex)
		{
			// Copies the raw ToolNumber whether or not a tool is set in the slot.
			StockerToolNumbers[stockerIndex] = _atcMagazineInfoManager.MillingBurStockerInformations[stockerIndex].ToolNumber;
		}

		/// <summary>
		/// ツール番号の色を更新する
		/// </summary>
		public void UpdateStockerToolNumberColors()
		{
			for (int i = 0; i < this._displayStockerSize; i++)
			{
				UpdateStockerToolNumberColor(i);
			}
		}

		/// <summary>
		/// ツール番号の色を更新する
		/// </summary>
		public void UpdateStockerToolNumberColor(int stockerIndex)
		{
			// An unset slot gets the same optimal brush as a new slot. IsOptimal picks one of two
			// brush families with the same bands: at least 1 is no life left, above 0.9 is very
			// short, and anything else is normal. For example, 5500 / 6000 ≈ 0.917 falls in the
			// very-short band.
			if (!IsToolSetToStocker(stockerIndex))
			{
				StockerToolNumberColors[stockerIndex] = ColorDefinitions.ToolNumberColors.OptimalToolNumberColorBrush;
				return;
			}

			double useRate = CalculateUseRate(stockerIndex);
			if (this._atcMagazineInfoManager.MillingBurStockerInformations[stockerIndex].IsOptimal)
			{
				if (useRate >= 1)
				{
					StockerToolNumberColors[stockerIndex] = ColorDefinitions.ToolNumberColors.NoLifeTimeToolNumberColorBrush;
					return;
				}

				if (useRate > 0.9)
				{
					StockerToolNumberColors[stockerIndex] = ColorDefinitions.ToolNumberColors.VeryShortLifeTimeToolNumberColorBrush;
					return;
				}

				StockerToolNumberColors[stockerIndex] = ColorDefinitions.ToolNumberColors.OptimalToolNumberColorBrush;
			}
			else
			{
				if (useRate >= 1)
				{
					StockerToolNumberColors[stockerIndex] = ColorDefinitions.ToolNumberColors.NonOptimalNoLifeTimeToolNumberColorBrush;
					return;
				}

				if (useRate > 0.9)
				{
					StockerToolNumberColors[stockerIndex] = ColorDefinitions.ToolNumberColors.NonOptimalVeryShortLifeTimeToolNumberColorBrush;
					return;
				}

				StockerToolNumberColors[stockerIndex] = ColorDefinitions.ToolNumberColors.NonOptimalToolNumberColorBrush;
			}
		}

		/// <summary>
		/// 円進捗のバーの情報を更新する
		/// </summary>
		public void UpdateMillingBurCircularProgressBarInfos()
		{
			for (int i = 0; i < this._displayStockerSize; i++)
			{
				UpdateMillingBurCircularProgressBarInfo(i);
			}
		}

		/// <summary>
		/// 円進捗のバーの情報を更新する
		/// </summary>
		public void UpdateMillingBurCircularProgressBarInfo(int stockerIndex)
		{
			// An unset slot shows an empty arc with the unset color.
			if (!IsToolSetToStocker(stockerIndex))
			{
				MillingBurCircularProgressBarInfos[stockerIndex].Value = 0;
				MillingBurCircularProgressBarInfos[stockerIndex].StatusColor = ColorDefinitions.ArcProgressColors.UnsetColorBrush;
				return;
			}

			double useRate = CalculateUseRate(stockerIndex);
			if (this._atcMagazineInfoManager.MillingBurStockerInformations[stockerIndex].IsOptimal)
			{
				// An exhausted tool shows an empty arc in the no-life color, not a full one. The
				// lower bands show the rate itself as the arc value. For example, 4800 / 6000 =
				// 0.8 is above 0.75, so it gets the short-life color.
				if (useRate >= 1)
				{
					MillingBurCircularProgressBarInfos[stockerIndex].Value = 0;
					MillingBurCircularProgressBarInfos[stockerIndex].StatusColor = ColorDefinitions.ArcProgressColors.NoLifeTimeColorBrush;
					return;
				}

				if (useRate > 0.9)
				{
					MillingBurCircularProgressBarInfos[stockerIndex].Value = useRate;
					MillingBurCircularProgressBarInfos[stockerIndex].StatusColor = ColorDefinitions.ArcProgressColors.VeryShortLifeTimeColorBrush;
					return;
				}

				if (useRate > 0.75)
				{
					MillingBurCircularProgressBarInfos[stockerIndex].Value = useRate;
					MillingBurCircularProgressBarInfos[stockerIndex].StatusColor = ColorDefinitions.ArcProgressColors.ShortLifeTimeColorBrush;
					return;
				}

				if (useRate >= 0)
				{
					MillingBurCircularProgressBarInfos[stockerIndex].Value = useRate;
					MillingBurCircularProgressBarInfos[stockerIndex].StatusColor = ColorDefinitions.ArcProgressColors.LongLifeTimeColorBrush;
					return;
				}

				// Reached only when the rate is negative, which needs a negative work or life
				// time.
				MillingBurCircularProgressBarInfos[stockerIndex].Value = 0;
				MillingBurCircularProgressBarInfos[stockerIndex].StatusColor = ColorDefinitions.ArcProgressColors.UnsetColorBrush;
			}
			else
			{
				// The non-optimal branch uses the same thresholds and values but the Inactive
				// brushes.
				if (useRate >= 1)
				{
					MillingBurCircularProgressBarInfos[stockerIndex].Value = 0;
					MillingBurCircularProgressBarInfos[stockerIndex].StatusColor = ColorDefinitions.ArcProgressColors.InactiveNoLifeTimeColorBrush;
					return;
				}

				if (useRate > 0.9)
				{
					MillingBurCircularProgressBarInfos[stockerIndex].Value = useRate;
					MillingBurCircularProgressBarInfos[stockerIndex].StatusColor = ColorDefinitions.ArcProgressColors.InactiveVeryShortLifeTimeColorBrush;
					return;
				}

				if (useRate > 0.75)
				{
					MillingBurCircularProgressBarInfos[stockerIndex].Value = useRate;
					MillingBurCircularProgressBarInfos[stockerIndex].StatusColor = ColorDefinitions.ArcProgressColors.InactiveShortLifeTimeColorBrush;
					return;
				}

				if (useRate >= 0)
				{
					MillingBurCircularProgressBarInfos[stockerIndex].Value = useRate;
					MillingBurCircularProgressBarInfos[stockerIndex].StatusColor = ColorDefinitions.ArcProgressColors.InactiveLongLifeTimeColorBrush;
					return;
				}

				MillingBurCircularProgressBarInfos[stockerIndex].Value = 0;
				MillingBurCircularProgressBarInfos[stockerIndex].StatusColor = ColorDefinitions.ArcProgressColors.UnsetColorBrush;
			}
		}

		/// <summary>
		/// マガジン格納バーのツールチップを更新する
		/// </summary>
		public void UpdateMillingBursToolTip()
		{
			for (int i = 0; i < this._displayStockerSize; i++)
			{
				UpdateMillingBurToolTip(i);
			}
		}

		/// <summary>
		/// マガジン格納バーのツールチップを更新する
		/// </summary>
		public void UpdateMillingBurToolTip(int stockerIndex)
		{
			try
			{
				// The catch keeps whatever entries the slot already had and reports the exception
				// to telemetry and the debug log.
				if (!IsToolSetToStocker(stockerIndex))
				{
					MillingBurInformationVisibilities[stockerIndex] = Visibility.Collapsed;
					MillingBurToolTipStrings[stockerIndex] = string.Empty;
					return;
				}

				uint workTime = (uint)GetWorkTime(stockerIndex);
				uint lifeTime = (uint)GetLifeTime(stockerIndex);
				string burName = GetBurName(stockerIndex);

				MillingBurInformationVisibilities[stockerIndex] = Visibility.Visible;
				// The tooltip is the bur name on one line, then work time and life time separated
				// by a slash, both formatted by ToStringSecToHourMinute.
				MillingBurToolTipStrings[stockerIndex] = burName + "\n" + workTime.ToStringSecToHourMinute() + "/" + lifeTime.ToStringSecToHourMinute();
			}
			catch (Exception ex)
			{
				ApplicationInsightsTelemetry.TrackException(ex);
				Utility.DebugPrint("VmMainWindow", ex.StackTrace);
			}
		}

		/// <summary>
		/// 表示をクリアする
		/// </summary>
		public void Clear()
		{
			// Resets colors, tooltips, visibility and arcs but leaves StockerToolNumbers
			// unchanged. The arc value goes to 0 here, not the 1 set by the constructor.
			for (int i = 0; i < this._displayStockerSize; i++)
			{
				this.StockerToolNumberColors[i] = ColorDefinitions.ToolNumberColors.OptimalToolNumberColorBrush;
				this.MillingBurToolTipStrings[i] = string.Empty;
				this.MillingBurInformationVisibilities[i] = Visibility.Collapsed;
				this.MillingBurCircularProgressBarInfos[i].Value = 0;
				this.MillingBurCircularProgressBarInfos[i].StatusColor = ColorDefinitions.ArcProgressColors.UnsetColorBrush;
			}
		}
	}
}
