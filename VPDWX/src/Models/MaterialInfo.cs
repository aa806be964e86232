/*
 * Describes one material used by a job: its adapter, type, size, shape and milled area, plus start
 * and end times where DateTime.MinValue means not set. IsStarted and IsAdapterInUse are derived
 * from those times and are left out of the JSON output.
 */
using Newtonsoft.Json;
using System;

namespace VPDWX.Models
{
    public class MaterialInfo
    {
        public MaterialInfo()
        {
            StartTime = DateTime.MinValue;
            EndTime = DateTime.MinValue;
            WorkTime = new TimeSpan(0);
        }

        /// <summary>
        /// Copies every stored property onto an existing target, which must not be null.
        /// </summary>
        public void CopyTo(MaterialInfo target)
        {
            target.Name = Name;
            target.AdapterId = AdapterId;
            target.Type = Type;
            target.ProductName = ProductName;
            target.Size = Size;
            target.Shape = Shape;
            target.UsedMaterialId = UsedMaterialId;
            target.MillingAreaPercent = MillingAreaPercent;
            target.StartTime = StartTime;
            target.EndTime = EndTime;
            target.WorkTime = WorkTime;
        }

        public string Name { get; set; }
        public string AdapterId { get; set; }
        public string Type { get; set; }
        public string ProductName { get; set; }
        public string Size { get; set; }
        public string Shape { get; set; }
        public string UsedMaterialId { get; set; }
        public int MillingAreaPercent { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public TimeSpan WorkTime { get; set; }

        [JsonIgnore]
        public bool IsStarted
        {
            get 
            { 
                return StartTime != DateTime.MinValue;
            } 
        }

        [JsonIgnore]
        public bool IsAdapterInUse
        {
            get
            {
                // The material is in use when it has been started but not yet ended, meaning
                // StartTime is set while EndTime is still MinValue.
                return IsStarted && EndTime == DateTime.MinValue;
            }
        }
    }
}
