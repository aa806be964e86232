using Livet;

namespace VPDWX.Models
{
    /// <summary>
    /// ストッカー情報
    /// </summary>
    public class MillingBurStockerInformation : NotificationObject
    {
        #region TypeNumber

        private uint _typeNumber;

        /// <summary>
        /// Bur type value
        /// </summary>
        public uint TypeNumber
        {
            get
            {
                return _typeNumber;
            }
            set
            {
                if (_typeNumber == value)
                    return;

                _typeNumber = value;
                RaisePropertyChanged(nameof(TypeNumber));
            }
        }
        #endregion

        #region SubIndex

        private uint _subIndex;

        /// <summary>
        /// Bur serial number by counting the same bur 
        /// </summary>
        public uint SubIndex
        {
            get
            {
                return _subIndex;
            }
            set
            {
                if (_subIndex == value)
                    return;

                _subIndex = value;
                RaisePropertyChanged(nameof(SubIndex));
            }
        }
        #endregion

        #region ToolNumber

        private uint _toolNumber;

        /// <summary>
        /// Bur Number
        /// </summary>
        public uint ToolNumber
        {
            get {
                return _toolNumber;
            }
            set
            {
                if (_toolNumber == value)
                    return;

                _toolNumber = value;
                RaisePropertyChanged(nameof(ToolNumber));
            }
        }
        #endregion

        #region IsOptimal

        private bool _bOptimal;

        /// <summary> 
        /// Bur is optimal for tighter accurasy restrictions 
        /// </summary>
        public bool IsOptimal
        {
            get
            {
                return _bOptimal;
            }
            set
            {
                if (_bOptimal == value)
                    return;

                _bOptimal = value;
                RaisePropertyChanged(nameof(IsOptimal));
            }
        }
        #endregion

        /// <summary>
        /// Clear StockerInformation title is represents an optimal bur empty stocker
        /// </summary>
        public void Clear()
        {
            // Type 0 with sub-index 0 marks an empty stocker.
            TypeNumber = 0;  // <= not define bur empty
            SubIndex = 0;  // <= not define bur empty
            // An empty stocker is marked as optimal after clearing.
            IsOptimal = true;
        }
    }
}
