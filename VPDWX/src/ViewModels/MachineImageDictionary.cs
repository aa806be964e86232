/*
 * Resolves image paths for milling machine models in four layouts: selection, single horizontal
 * (used by the camera function), single vertical and list. Each public getter first asks
 * GetUserSettingMachineImagePath for a user image stored in application settings under the machine
 * name. It returns that image when one is set and the file exists. Otherwise it looks the model up
 * in that layout's dictionary of pack URIs, and an unknown model falls back to the DWX-52DC image
 * of the same layout. The selection and single vertical dictionaries hold the same URIs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// Static lookup only: the dictionaries are never modified after initialization in this class,
    /// and all callers share them.
    /// </summary>
    public sealed class MachineImageDictionary
    {
        // 各機種の選択画像(フルサイズ)
        private static readonly Dictionary<string, string> _machineSelectionImagePathDictionary = new Dictionary<string, string>()
        {
            {"DWX-52DC",  "pack://application:,,,/Views/images/thumbnail_vertical_52DC.png"},
            {"DWX-52D",   "pack://application:,,,/Views/images/thumbnail_vertical_52D.png"},
            {"DWX-52DCi", "pack://application:,,,/Views/images/thumbnail_vertical_52DCi.png"},
            {"DWX-42W",   "pack://application:,,,/Views/images/thumbnail_vertical_42W.png"},
            {"DWX-42Wi",  "pack://application:,,,/Views/images/thumbnail_vertical_42Wi.png"},
            {"DWX-53DC",  "pack://application:,,,/Views/images/thumbnail_vertical_53DC.png"},
        };

        // 各機種の画像(横版)。カメラ機能で使用
        private static readonly Dictionary<string, string> _singleHorizontalMachineImagePathDictionary = new Dictionary<string, string>()
        {
            {"DWX-52DC",  "pack://application:,,,/Views/images/thumbnail_horizontal_52DC.png"},
            {"DWX-52D",   "pack://application:,,,/Views/images/thumbnail_horizontal_52D.png"},
            {"DWX-52DCi", "pack://application:,,,/Views/images/thumbnail_horizontal_52DCi.png"},
            {"DWX-42W",   "pack://application:,,,/Views/images/thumbnail_horizontal_42W.png"},
            {"DWX-42Wi",  "pack://application:,,,/Views/images/thumbnail_horizontal_42Wi.png"},
            {"DWX-53DC",  "pack://application:,,,/Views/images/thumbnail_horizontal_53DC.png"},
        };

        // 各機種の画像(縦版)
        private static readonly Dictionary<string, string> _singleVerticalMachineImagePathDictionary = new Dictionary<string, string>()
        {
            {"DWX-52DC",  "pack://application:,,,/Views/images/thumbnail_vertical_52DC.png"},
            {"DWX-52D",   "pack://application:,,,/Views/images/thumbnail_vertical_52D.png"},
            {"DWX-52DCi", "pack://application:,,,/Views/images/thumbnail_vertical_52DCi.png"},
            {"DWX-42W",   "pack://application:,,,/Views/images/thumbnail_vertical_42W.png"},
            {"DWX-42Wi",  "pack://application:,,,/Views/images/thumbnail_vertical_42Wi.png"},
            {"DWX-53DC",  "pack://application:,,,/Views/images/thumbnail_vertical_53DC.png"},
        };

        // 各機種の画像(リスト横に表示する、横長の画像)
        private static readonly Dictionary<string, string> _listMachineImagePathDictionary = new Dictionary<string, string>()
        {
            {"DWX-52DC",  "pack://application:,,,/Views/images/thumbnail_list_52DC.png"},
            {"DWX-52D",   "pack://application:,,,/Views/images/thumbnail_list_52D.png"},
            {"DWX-52DCi", "pack://application:,,,/Views/images/thumbnail_list_52DCi.png"},
            {"DWX-42W",   "pack://application:,,,/Views/images/thumbnail_list_42W.png"},
            {"DWX-42Wi",  "pack://application:,,,/Views/images/thumbnail_list_42Wi.png"},
            {"DWX-53DC",  "pack://application:,,,/Views/images/thumbnail_list_53DC.png"},
        };

        /// <summary>
        /// ユーザー設定画像を取得します。 
        /// ユーザー設定がnullの場合はstring.Emptyが返ってきます。
        /// ユーザー設定の画像が存在しない場合もstring.Emptyが返ってきます。
        /// </summary>
        /// <param name="machineName">設定名。大文字小文字を厳密に守ってください。</param>
        private static string GetUserSettingMachineImagePath(string machineName)
        {
            // Registers machineName as a settings property so the indexer on the next line can
            // look it up by that name.
            Properties.Settings.Default.RegistLocalProperty(machineName);
            // The stored value is cast to string, so an unset value arrives as null and is caught
            // by the check below.
            var userSettingMachineImagePath = (string)Properties.Settings.Default[machineName];
            if (string.IsNullOrEmpty(userSettingMachineImagePath)) return string.Empty;
            // A path to a file that no longer exists is treated as unset, so the caller falls back
            // to the built-in image.
            if (!File.Exists(userSettingMachineImagePath)) return string.Empty;

            return userSettingMachineImagePath;
        }

        /// <summary>
        /// ユーザー設定画像を取得します。 
        /// ユーザー設定がnullの場合は既定の画像が返ってきます。
        /// ユーザー設定の画像が存在しない場合も既定の画像が返ってきます。
        /// </summary>
        /// <param name="machineName">設定名</param>
        /// <param name="model">機種名。大文字小文字含めて文字列が同じにしてください。</param>
        public static string GetMachineSelectionImagePath(string machineName, string model)
        {
            // A user image, when present, is returned in place of the model's built-in image.
            var userSettingMachineImagePath = GetUserSettingMachineImagePath(machineName);
            if (!string.IsNullOrEmpty(userSettingMachineImagePath)) return userSettingMachineImagePath;
            // Keys are compared with ==, which is ordinal and case-sensitive. For an unknown
            // model, FirstOrDefault returns a default KeyValuePair whose Value is null, so ??
            // picks the DWX-52DC entry. For example, "dwx-52d" gets the DWX-52DC image, not the
            // DWX-52D one. string.Copy returns a separate string instance.
            return string.Copy(_machineSelectionImagePathDictionary.FirstOrDefault(item => item.Key == model).Value ?? _machineSelectionImagePathDictionary["DWX-52DC"]);
        }

        /// <summary>
        /// ユーザー設定画像を取得します。 
        /// ユーザー設定がnullの場合は既定の画像が返ってきます。
        /// ユーザー設定の画像が存在しない場合も既定の画像が返ってきます。
        /// </summary>
        /// <param name="machineName">設定名</param>
        /// <param name="model">機種名。大文字小文字含めて文字列が同じにしてください。</param>
        public static string GetSingleHorizontalImagePath(string machineName, string model)
        {
            var userSettingMachineImagePath = GetUserSettingMachineImagePath(machineName);
            if (!string.IsNullOrEmpty(userSettingMachineImagePath)) return userSettingMachineImagePath;
            // Same order as GetMachineSelectionImagePath (user image, then model, then DWX-52DC),
            // applied to the horizontal images.
            return string.Copy(_singleHorizontalMachineImagePathDictionary.FirstOrDefault(item => item.Key == model).Value ?? _singleHorizontalMachineImagePathDictionary["DWX-52DC"]);
        }

        /// <summary>
        /// ユーザー設定画像を取得します。 
        /// ユーザー設定がnullの場合は既定の画像が返ってきます。
        /// ユーザー設定の画像が存在しない場合も既定の画像が返ってきます。
        /// </summary>
        /// <param name="machineName">設定名</param>
        /// <param name="model">機種名。大文字小文字含めて文字列が同じにしてください。</param>
        public static string GetSingleVerticalImagePath(string machineName, string model)
        {
            var userSettingMachineImagePath = GetUserSettingMachineImagePath(machineName);
            if (!string.IsNullOrEmpty(userSettingMachineImagePath)) return userSettingMachineImagePath;
            // Same order again with the vertical images, which resolve to the same URIs as the
            // selection getter for every listed model.
            return string.Copy(_singleVerticalMachineImagePathDictionary.FirstOrDefault(item => item.Key == model).Value ?? _singleVerticalMachineImagePathDictionary["DWX-52DC"]);
        }

        /// <summary>
        /// ユーザー設定画像を取得します。 
        /// ユーザー設定がnullの場合は既定の画像が返ってきます。
        /// ユーザー設定の画像が存在しない場合も既定の画像が返ってきます。
        /// </summary>
        /// <param name="machineName">設定名</param>
        /// <param name="model">機種名。大文字小文字含めて文字列が同じにしてください。</param>
        public static string GetListImagePath(string machineName, string model)
        {
            var userSettingMachineImagePath = GetUserSettingMachineImagePath(machineName);
            if (!string.IsNullOrEmpty(userSettingMachineImagePath)) return userSettingMachineImagePath;
            // Same order with the wide list images. A user-set image is returned as it is for
            // every layout, so one stored file serves all four getters.
            return string.Copy(_listMachineImagePathDictionary.FirstOrDefault(item => item.Key == model).Value ?? _listMachineImagePathDictionary["DWX-52DC"]);
        }
    }
}
