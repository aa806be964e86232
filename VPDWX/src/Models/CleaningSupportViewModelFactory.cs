/*
 * Chooses the cleaning support view model from the machine's runtime type: a DWX53DC gets the 53DC
 * variant, and every other machine gets the base view model.
 */
using VPDWX.ViewModels;

namespace VPDWX.Models
{
    static class CleaningSupportViewModelFactory
    {
        #region メソッド

        /// <summary>
        /// 動的バインディング（オーバーロードの解決）を使わずに機種毎のViewModelを生成する
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>
        public static CleaningSupportViewModel Create(MillingMachine machine)
        {
            // The pattern match hands the typed instance to the derived constructor.
            if (machine is DWX53DC dwx53dc)
            {
                return new CleaningSupportViewModel_53DC(dwx53dc);
            }
            else
            {
                return new CleaningSupportViewModel(machine);
            }
        }

        #endregion メソッド
    }
}
