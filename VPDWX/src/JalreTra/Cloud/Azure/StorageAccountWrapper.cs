/*
 * Wraps Azure Blob Storage access for the application: it picks a connection string by the system
 * region, builds blob clients with one shared retry and timeout setting, and offers uploads,
 * downloads of whole containers or chosen folders to local disk, and reads of a single blob into
 * memory. Every public call resolves account, then client, then container reference, so the region
 * setting is read again on each call. Uploads run on the thread pool and rethrow failures after
 * logging, while the download overloads log and swallow them. The download overloads all feed one
 * recursive walker, which hands block blobs to a chain of filters: extension, then local
 * timestamp, then folder and creation date.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Auth;
using Microsoft.WindowsAzure.Storage.RetryPolicies;
using Microsoft.WindowsAzure.Storage.Blob;

namespace JalreTra.Cloud.Azure
{
    public static class StorageAccountWrapper
    {
        private const string TAG = nameof(StorageAccountWrapper);

        //enq.cloud.storageのauthに記載の接続先
        private static string _StorageAccountConnectionString_AzureCloud => VPDWX.Properties.Settings.Default.StorageAccountConnectionString;
        private static string _StorageAccountConnectionString_AzureChinaCloud => VPDWX.Properties.Settings.Default.StorageAccountConnectionStringChina;

        private static string StorageAccountConnectionString
        {
            get
            {
                // Only the region decides the account; a China-region system gets the China
                // connection string and every other system gets the default one.
                if (Utilities.WindowsSystemRegionSettings.IsSystemRegionChina)
                {
                    return _StorageAccountConnectionString_AzureChinaCloud;
                }

                return _StorageAccountConnectionString_AzureCloud;
            }
        }

        // https://docs.microsoft.com/ja-jp/rest/api/storageservices/setting-timeouts-for-blob-service-operations
        // Set the maximum execution time across all potential requests, including retries.
        // The maximum execution time interval begins at the time that the client begins processing the operation.

        //Azure Storageにデータ送信が増加してきたことにより、「The client could not finish the operation within specified timeout」が
        //発生することが増えてきたので、RetryPolicy、MaximumExecutionTimeの値を変更。

        private static BlobRequestOptions _blobRequestOptions = new BlobRequestOptions()
        {
            RetryPolicy = new LinearRetry(TimeSpan.FromSeconds(10), 30),
            MaximumExecutionTime = TimeSpan.FromMinutes(5),
        };

        #region ContentType
        public class ContentType
        {
            #region constant
            /// <summary>
            /// text ファイルの MIME type
            /// </summary>
            public const string TEXT_PLAIN = "text/plain";

            /// <summary>
            /// CSVファイルの MIME type
            /// </summary>
            public const string TEXT_CSV = "text/csv";

            /// <summary>
            /// TSVファイルの MIME type
            /// </summary>
            public const string TEXT_TSV = "text/tsv";

            /// <summary>
            /// GIF画像の MIME type
            /// </summary>
            public const string IMAGE_GIF = "image/gif";

            /// <summary>
            /// JPG画像の MIME type
            /// </summary>
            public const string IMAGE_JPEG = "image/jpg";

            /// <summary>
            /// PNG画像の MIME type
            /// </summary>
            public const string IMAGE_PNG = "image/png";

            /// <summary>
            /// MPEG動画の MIME type
            /// </summary>
            public const string VIDEO_MPEG = "video/mpeg";

            /// <summary>
            /// MP4動画の MIME type
            /// </summary>
            public const string VIDEO_MP4 = "video/mp4";
            #endregion
        }
        #endregion

        /// <summary>
        /// cloud storage account 情報取得
        /// </summary>
        /// <returns></returns>
        public static CloudStorageAccount GetCloudStorageAccount() {
            // Parse throws when the configured string is malformed. Nothing is cached, so each
            // call parses again and follows any change in region or settings.
            CloudStorageAccount storageAccount = CloudStorageAccount.Parse(StorageAccountConnectionString);
            return storageAccount;
        }

        /// <summary>
        /// CloudBlobClient 情報取得
        /// </summary>
        /// <returns></returns>
        public static CloudBlobClient GetCloudBlobClient()
        {
            //デフォルトのリトライポリシーをLinearRetry(10秒遅延)にする
            var blobClient = GetCloudStorageAccount().CreateCloudBlobClient();
            // Every client shares the one static options object: linear retry with a 10 s delay up
            // to 30 times, capped at 5 minutes in total. The delays alone add up to 30 × 10 s =
            // 300 s, the same as the cap, so the 5-minute limit, not the retry count, is what ends
            // a long outage. Changing a property on one client's DefaultRequestOptions changes it
            // for all clients.
            blobClient.DefaultRequestOptions = _blobRequestOptions;

            return blobClient;
        }

        /// <summary>
        /// Blob Container Reference を取得
        /// </summary>
        /// <param name="containerName"></param>
        /// <returns></returns>
        public static CloudBlobContainer GetCloudBlobContainer(string containerName) {
            CloudBlobClient blobClient = GetCloudBlobClient();
            // Only a local reference is built here; the container may not exist, and nothing
            // checks that until a request is sent.
            CloudBlobContainer container = blobClient.GetContainerReference(containerName);
            return container;
        }

        /// <summary>
        /// blobcontainer内のオブジェクト一覧取得
        /// </summary>
        /// <param name="containerName">blobcontainer名</param>
        /// <param name="blobNamePrefix">一覧取得対象のblob名prefix(フォルダ)※任意</param>
        /// <returns></returns>
        public static IEnumerable<IListBlobItem> GetListBlobsFromContainer(string containerName, string blobNamePrefix = "")
        {
            var container = GetCloudBlobContainer(containerName);
            // With the default non-flat listing, this returns the blobs and virtual folders
            // (CloudBlobDirectory items) directly under the prefix, not everything beneath it. The
            // empty default prefix lists the top level of the container.
            return container.ListBlobs(blobNamePrefix);
        }

        /// <summary>
        /// Blob ファイルアップロード
        /// </summary>
        /// <param name="containerName"></param>
        /// <param name="srcFilePath"></param>
        /// <param name="dstFilePath"></param>
        /// <param name="contentType"></param>
        public static Task<string> UploadFileAsync(string containerName, string srcFilePath, string dstFilePath, string contentType="", SharedAccessBlobPolicy sasBlobPolicy=null)
        {
            // Runs on the thread pool and returns the blob URL, with a SAS token appended when a
            // policy is given. Any failure, such as a missing local file or a refused request, is
            // logged with its stack trace and rethrown, so the returned task faults.
            return Task.Run<string>(async () =>
            {
                try
                {
                    //container作成
                    var container = GetCloudBlobContainer(containerName);
                    // Creates the container on first use, so uploads to a new container name
                    // succeed without setup elsewhere.
                    await container.CreateIfNotExistsAsync();

                    //Blob参照
                    var blockBlob = container.GetBlockBlobReference(dstFilePath);

                    // Set before the upload so the type is sent with it; the default empty string
                    // leaves the blob without a meaningful content type.
                    blockBlob.Properties.ContentType = contentType;

                    // Create operation context to pass custom user-data associated with each operation, to test upload.
                    OperationContext uploadContext = new OperationContext();

                    //ファイルアップロード
                    AccessCondition accessCondition = AccessCondition.GenerateEmptyCondition();
                    // The empty access condition means an existing blob with the same name is
                    // overwritten without any ETag check. The shared options are passed again
                    // explicitly, so the same retry and time limits apply.
                    await blockBlob.UploadFromFileAsync(srcFilePath, accessCondition, _blobRequestOptions, uploadContext);

                    //sasBlobPolicyがnullの場合はURLのみを返す
                    if (sasBlobPolicy == null)
                    {
                        // The null-coalescing fallback means the caller gets an empty string, not
                        // null, if the blob has no URI.
                        return blockBlob.Uri?.ToString() ?? "";
                    }

                    //sasBlobPolicyに設定された条件(時間で設定する場合はUTCタイム)によってBlobへアクセスするためのSASトークンを発行する
                    string sas_token = blockBlob.GetSharedAccessSignature(sasBlobPolicy);

                    //SASトークン付きのURLを返す
                    return blockBlob.Uri?.ToString() + sas_token;
                }
                catch (Exception e)
                {
                    // Only the stack trace is logged, not the message; the bare throw keeps the
                    // original exception and trace for the caller.
                    Utilities.Utility.DebugPrint(TAG, e.StackTrace);
                    throw;
                }
            });
        }

        /// <summary>
        /// ByteArray Blob ファイルアップロード
        /// </summary>
        /// <param name="containerName"></param>
        /// <param name="srcStream"></param>
        /// <param name="dstFilePath"></param>
        /// <param name="contentType"></param>
        public static Task<string> UploadFromByteArrayAsync(string containerName, byte[] srcStream, string dstFilePath, string contentType = "", SharedAccessBlobPolicy sasBlobPolicy = null)
        {
            // Same flow as UploadFileAsync, but the content comes from a byte array; a null array
            // fails on its Length and is logged and rethrown like any other error.
            return Task.Run<string>(async () =>
            {
                try
                {
                    //container作成
                    var container = GetCloudBlobContainer(containerName);
                    await container.CreateIfNotExistsAsync();

                    //Blob参照
                    var blockBlob = container.GetBlockBlobReference(dstFilePath);

                    blockBlob.Properties.ContentType = contentType;

                    // Create operation context to pass custom user-data associated with each operation, to test upload.
                    OperationContext uploadContext = new OperationContext();

                    //ファイルアップロード
                    AccessCondition accessCondition = AccessCondition.GenerateEmptyCondition();
                    // Uploads the whole array from offset 0, so an empty array creates a
                    // zero-length blob.
                    await blockBlob.UploadFromByteArrayAsync(srcStream, 0, srcStream.Length, accessCondition, _blobRequestOptions, uploadContext);

                    //sasBlobPolicyがnullの場合はURLのみを返す
                    if (sasBlobPolicy == null)
                    {
                        return blockBlob.Uri?.ToString() ?? "";
                    }

                    //sasBlobPolicyに設定された条件(時間で設定する場合はUTCタイム)によってBlobへアクセスするためのSASトークンを発行する
                    string sas_token = blockBlob.GetSharedAccessSignature(sasBlobPolicy);

                    //SASトークン付きのURLを返す
                    return blockBlob.Uri?.ToString() + sas_token;
                }
                catch (Exception e)
                {
                    Utilities.Utility.DebugPrint(TAG, e.StackTrace);
                    throw;
                }
            });
        }

        /// <summary>
        /// blobstorageから対象ファイルをダウンロードし指定フォルダ内に配置(コンテナ内にフォルダがある場合は配下に再帰的にフォルダ作成し格納)
        /// </summary>
        /// <param name="containerName">blobstorageコンテナ名</param>
        /// <param name="downloadDirPath">ダウンロードファイルを配置するフォルダ</param>
        public static async Task DownloadFromStorageAsync(string containerName, string downloadDirPath, bool isUpdatedFileOnly)
        {
            // Unlike the uploads, failures here are only logged; the returned task completes
            // normally, so callers cannot tell a failed download from a successful one.
            try
            {
                await Task.Run(async () =>
                {
                    //containerの取得
                    var container = GetCloudBlobContainer(containerName);
                    var listBlobItem = container.ListBlobs();
                    // With no extension and no folder list, every block blob in the container and
                    // in every folder beneath it is downloaded.
                    await DownloadBlobAsFileAsync(listBlobItem, downloadDirPath, null, null, isUpdatedFileOnly);
                });
            }
            catch (Exception e)
            {
                Utilities.Utility.DebugPrint(TAG, e.StackTrace);
            }
        }

        /// <summary>
        /// blobstorageから対象ファイルをダウンロードし指定フォルダ内に配置(コンテナ内にフォルダがある場合は配下に再帰的にフォルダ作成し格納)
        /// </summary>
        /// <param name="containerName">blobstorageコンテナ名</param>
        /// <param name="downloadDirPath">ダウンロードファイルを配置するフォルダ</param>
        /// <param name="fileExtension">ダウンロードファイルの拡張子</param>
        /// <param name="isUpdatedFileOnly">ローカルファイルと比較し更新ファイルのみ実施するか（True:更新ファイルのみ False:存在チェックのみ）</param>
        public static async Task DownloadFromStorageAsync(string containerName, string downloadDirPath, string fileExtension, bool isUpdatedFileOnly)
        {
            try
            {
                await Task.Run(async () =>
                {
                    //containerの取得
                    var container = GetCloudBlobContainer(containerName);
                    var listBlobItem = container.ListBlobs();
                    // Same full walk as above, but only files whose extension matches
                    // fileExtension exactly are saved.
                    await DownloadBlobAsFileAsync(listBlobItem, downloadDirPath, fileExtension, null, isUpdatedFileOnly);
                });
            }
            catch (Exception e)
            {
                Utilities.Utility.DebugPrint(TAG, e.StackTrace);
            }
        }

        /// <summary>
        /// blobstorageから対象ファイルをダウンロードし指定フォルダ内に配置(コンテナ内にフォルダがある場合は配下に再帰的にフォルダ作成し格納)
        /// </summary>
        /// <param name="containerName">blobstorageコンテナ名</param>
        /// <param name="cloudBlobDirectoryName">ダウンロード対象のblobstorageフォルダ</param>
        /// <param name="downloadDirPath">ダウンロードファイルを配置するフォルダ</param>
        /// <param name="fileExtension">ダウンロードファイルの拡張子</param>
        /// <param name="isUpdatedFileOnly">ローカルファイルと比較し更新ファイルのみ実施するか（True:更新ファイルのみ False:存在チェックのみ）</param>
        public static async Task DownloadFromStorageAsync(string containerName, string cloudBlobDirectoryName, string downloadDirPath, string fileExtension, bool isUpdatedFileOnly)
        {
            try
            {
                await Task.Run(async () =>
                {
                    //containerの取得
                    if (string.IsNullOrEmpty(containerName) || string.IsNullOrEmpty(cloudBlobDirectoryName))
                    {
                        // An empty container or folder name ends the task quietly with nothing
                        // downloaded.
                        return;
                    }

                    var container = GetCloudBlobContainer(containerName);
                    // The prefix match is on raw text, so folder "abc" also lists "abcd/"; the
                    // list on the next line then keeps the walker out of "abcd" because folders
                    // must match the first path segment exactly. Block blobs at the top level
                    // whose names start with the prefix, such as "abc.txt", are still downloaded
                    // into downloadDirPath.
                    var listBlobItem = container.ListBlobs(cloudBlobDirectoryName);

                    var dirsForDownload = new List<string>() { cloudBlobDirectoryName };

                    await DownloadBlobAsFileAsync(listBlobItem, downloadDirPath, fileExtension, dirsForDownload, isUpdatedFileOnly);
                });
            }
            catch (Exception e)
            {
                Utilities.Utility.DebugPrint(TAG, e.StackTrace);
            }
        }

        /// <summary>
        /// blobstorageから対象ファイルをダウンロードし指定フォルダ内に配置(コンテナ内にあるフォルダのみ再帰的にフォルダ作成し格納)
        /// </summary>
        /// <param name="containerName">blobstorageコンテナ名</param>
        /// <param name="downloadDirPath">ダウンロードファイルを配置するフォルダ</param>
        /// <param name="fileExtension">ダウンロードファイルの拡張子</param>
        /// <param name="dirsForDownload">ダウンロードするコンテナ内のフォルダ名リスト</param>
        /// <param name="isUpdatedFileOnly">ローカルファイルと比較し更新ファイルのみ実施するか（True:更新ファイルのみ False:存在チェックのみ）</param>
        public static async Task DownloadFromStorageAsync(string containerName, string downloadDirPath, string fileExtension, List<string> dirsForDownload, bool isUpdatedFileOnly)
        {
            try
            {
                await Task.Run(async () =>
                {
                    //containerの取得
                    var container = GetCloudBlobContainer(containerName);
                    var listBlobItem = container.ListBlobs();
                    // A null or empty dirsForDownload makes the walker enter every folder;
                    // otherwise only top-level folders named in the list are entered.
                    await DownloadBlobAsFileAsync(listBlobItem, downloadDirPath, fileExtension, dirsForDownload, isUpdatedFileOnly);
                });
            }
            catch (Exception e)
            {
                Utilities.Utility.DebugPrint(TAG, e.StackTrace);
            }
        }

        public static async Task DownloadFromStorageAsync(string containerName, string downloadDirPath, string fileExtension,
            bool isUpdatedFileOnly, List<Tuple<
            string/*ContainerKey指定のフォルダ名*/,
            DateTime/*フィルタ開始日時：ContainerKey指定フォルダ配下のファイルの作成日時**/,
            DateTime/*フィルタ終了日時：ContainerKey指定フォルダ配下のファイルの作成日時**/>>
            filterByCloudBlobDirectoryandBlobCreatedDate)
        {
            try
            {
                await Task.Run(async () =>
                {
                    #region get dirsForDownload from filterByCloudBlobDirectoryandBlobCreatedDate
                    // The distinct folder names act as the folder filter for the walk, while the
                    // full tuple list is applied again per blob for the date check. A null list
                    // makes Select throw, which is caught and logged below.
                    List<string> dirsForDownload = filterByCloudBlobDirectoryandBlobCreatedDate.Select(x => x.Item1)
                        .Distinct().ToList();
                    // With no filter entries nothing is listed or downloaded.
                    if (dirsForDownload.Count() == 0) return;
                    #endregion

                    //containerの取得
                    var container = GetCloudBlobContainer(containerName);
                    var listBlobItem = container.ListBlobs();
                    await DownloadBlobAsFileAsync(listBlobItem, downloadDirPath,
                        fileExtension, dirsForDownload, isUpdatedFileOnly,
                        filterByCloudBlobDirectoryandBlobCreatedDate);
                });
            }
            catch (Exception e)
            {
                Utilities.Utility.DebugPrint(TAG, e.StackTrace);
            }
        }

        /// <summary>
        /// ファイルをダウンロード（dirsForDownloadがnullの場合は全ディレクトリ配下からダウンロードする）
        /// </summary>
        /// <param name="listBlobItem"></param>
        /// <param name="downloadDirPath"></param>
        /// <param name="fileExtension"></param>
        /// <param name="dirsForDownload"></param>
        /// <param name="isUpdatedFileOnly"></param>
        /// <returns></returns>
        private static async Task DownloadBlobAsFileAsync(IEnumerable<IListBlobItem> listBlobItem, string downloadDirPath, string fileExtension, List<string> dirsForDownload, bool isUpdatedFileOnly, List<Tuple<string, DateTime, DateTime>> filterByCloudBlobDirectoryAndBlobCreatedDate = null)
        {
            // Each recursion level has its own try/catch, so an error while reading one folder
            // stops the rest of that folder only; the parent level carries on with its remaining
            // items.
            try
            {
                //ダウンロード先フォルダ作成
                System.IO.Directory.CreateDirectory(downloadDirPath);

                //containerからファイル一覧を取得しローカルに保存
                foreach (IListBlobItem item in listBlobItem)
                {
                    // Exact type checks mean only these concrete types are handled; block blobs
                    // are downloaded, page blobs are only logged, and any other blob type is
                    // skipped.
                    if (item.GetType() == typeof(CloudBlockBlob))
                    {
                        #region ファイルのダウンロード処理

                        // Block blobs are downloaded synchronously, one after another, on the
                        // calling thread.
                        DownloadCloudBlockBlob((CloudBlockBlob)item, downloadDirPath, fileExtension, isUpdatedFileOnly, filterByCloudBlobDirectoryAndBlobCreatedDate);

                        #endregion
                    }
                    else if (item.GetType() == typeof(CloudPageBlob))
                    {
                        #region CloudPageBlobファイルのダウンロード処理
                        var pageBlob = (CloudPageBlob)item;

                        // Page blobs are written to the console but never saved to disk.
                        Console.WriteLine(string.Format("Page blob of length {0}: {1}", pageBlob.Properties.Length, pageBlob.Uri));

                        #endregion
                    }

                    //blob配下にフォルダが存在する場合は再帰的にフォルダ内も確認
                    if (item.GetType() == typeof(CloudBlobDirectory))
                    {
                        #region CloudBlobDirectoryファイルのダウンロード処理
                        var directory = (CloudBlobDirectory)item;

                        Console.WriteLine(string.Format("Directory: {0}", directory.Uri));

                        // A prefix such as "a/b/" becomes ["a", "b"]. Only the first element is
                        // compared below, so at every depth the match is against the top-level
                        // folder name: once "a" matches, all of its subfolders match too.
                        var folderNodes = directory.Prefix.TrimEnd('/').Split('/');

                        // Used only for its Name, the last segment of the prefix: "b" for "a/b/".
                        // The local tree is built one level per recursion, giving
                        // downloadDirPath\a\b.
                        DirectoryInfo dirInfo = new DirectoryInfo(directory.Prefix);

                        // A folder list with entries restricts which folders are entered; a null
                        // or empty list lets the else branch enter every folder.
                        if (dirsForDownload != null && dirsForDownload.Count != 0)
                        {
                            bool isMatch = false;
                            if (folderNodes != null && folderNodes.Length != 0)
                            {
                                // Comparison is exact and case-sensitive.
                                isMatch = dirsForDownload.Exists(dirForDownload => dirForDownload == folderNodes[0]);
                            }
                            if (isMatch)
                            {
                                //該当ディレクトリ配下を全て取得しフォルダを掘っていく
                                var subDownloadDirPath = Path.Combine(downloadDirPath, dirInfo.Name);

                                //再起的に取得するためDownloadBlobAsFileAsyncを呼び出す
                                await DownloadBlobAsFileAsync(directory.ListBlobs(false), subDownloadDirPath, fileExtension, dirsForDownload, isUpdatedFileOnly, filterByCloudBlobDirectoryAndBlobCreatedDate);
                            }
                        }
                        else
                        {
                            //該当ディレクトリ配下を全て取得しフォルダを掘っていく
                            var subDownloadDirPath = Path.Combine(downloadDirPath, dirInfo.Name);

                            //再起的に取得するためDownloadBlobAsFileAsyncを呼び出す
                            await DownloadBlobAsFileAsync(directory.ListBlobs(false), subDownloadDirPath, fileExtension, dirsForDownload, isUpdatedFileOnly, filterByCloudBlobDirectoryAndBlobCreatedDate);

                        }
                        #endregion
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, which is why a failure inside a subfolder
                // does not reach the caller.
                Utilities.Utility.DebugPrint(TAG, e.StackTrace);
            }
        }

        /// <summary>
        /// ダウンロード対象ファイルを選択しダウンロードを実行する（ファイル名+ファイル更新日時チェックのみ）
        /// </summary>
        /// <param name="blob"></param>
        /// <param name="downloadDirPath"></param>
        /// <param name="fileExtension"></param>
        private static void DownloadCloudBlockBlob(CloudBlockBlob blob, string downloadDirPath, string fileExtension, bool isUpdatedFileOnly, List<Tuple<string, DateTime, DateTime>> filterByCloudBlobDirectoryAndBlobCreatedDate)
        {
            // Only the last segment of the blob name is kept; the folder part is already reflected
            // in downloadDirPath by the recursion.
            string fileName = Path.GetFileName(blob.Name);

            //絶対パスの設定
            string filePath = downloadDirPath + @"\" + fileName;

            //拡張子検索が不要な場合には空文字が入力される
            if (String.IsNullOrEmpty(fileExtension))
            {
                // An empty or null extension means no extension filter, so every block blob goes
                // on to the timestamp check.
                DownloadLatestCloudBlockBlob(blob, filePath, isUpdatedFileOnly, filterByCloudBlobDirectoryAndBlobCreatedDate);
            }
            else if (System.IO.Path.GetExtension(fileName) == fileExtension)
            {
                // GetExtension includes the dot and the comparison is case-sensitive: ".csv"
                // matches "data.csv", while "csv" or ".CSV" do not.
                DownloadLatestCloudBlockBlob(blob, filePath, isUpdatedFileOnly, filterByCloudBlobDirectoryAndBlobCreatedDate);
            }
        }

        /// <summary>
        /// ブロックBlobをダウンロード（更新ファイルのみの場合はローカルファイルの更新日時と比較）
        /// </summary>
        /// <param name="blob"></param>
        /// <param name="filePath"></param>
        private static void DownloadLatestCloudBlockBlob(CloudBlockBlob blob, string filePath, bool isUpdatedFileOnly, List<Tuple<string, DateTime, DateTime>> filterByCloudBlobDirectoryAndBlobCreatedDate)
        {
            // When false, the local file is always overwritten. When true, the file is downloaded
            // only if it is missing or older than the blob.
            if (isUpdatedFileOnly)
            {
                if (System.IO.File.Exists(filePath))
                {
                    //更新時刻での比較を行い、更新されていればFileを上書きしてダウンロードする
                    //32bit・64bitのパス切替に対応するため、Get.LastWriteTimeUtcを使用している
                    if (System.IO.File.GetLastWriteTimeUtc(filePath) < blob.Properties.LastModified.Value)
                    {
                        DownloadFilteredCloudBlockBlob(blob, filePath, filterByCloudBlobDirectoryAndBlobCreatedDate);
                    }
                }
                else
                {
                    DownloadFilteredCloudBlockBlob(blob, filePath, filterByCloudBlobDirectoryAndBlobCreatedDate);
                }

            }
            else
            {
                DownloadFilteredCloudBlockBlob(blob, filePath, filterByCloudBlobDirectoryAndBlobCreatedDate);
            }
        }

        private static void DownloadFilteredCloudBlockBlob(CloudBlockBlob blob, string filePath,
            List<Tuple<string/*ContainerKey指定のフォルダ名*/,
            DateTime/*フィルタ開始日時：ContainerKey指定フォルダ配下のファイルの作成日時**/,
            DateTime/*フィルタ終了日時：ContainerKey指定フォルダ配下のファイルの作成日時**/>>
            filterByCloudBlobDirectoryAndBlobCreatedDate)
        {
            // With no date filter every blob that reaches this point is saved; with one, a blob is
            // saved only if its folder and creation day match at least one entry.
            if (filterByCloudBlobDirectoryAndBlobCreatedDate != null)
            {
                // The first segment of the blob name is its top-level folder; for a blob at the
                // container root it is the blob name itself, which matches only an entry with that
                // exact name.
                string directoryName = blob.Name.Split('/').FirstOrDefault();
                // Only the calendar day of creation is kept, at midnight, and both bounds are
                // inclusive. A start bound set after midnight therefore excludes every blob
                // created that day, and an end bound at noon still admits blobs created later that
                // same day.
                DateTime createdDate = blob.Properties.Created.Value.Date;
                bool isMatch = filterByCloudBlobDirectoryAndBlobCreatedDate
                    .Any(filterInfo => filterInfo.Item1 == directoryName
                    && filterInfo.Item2 <= createdDate
                    && filterInfo.Item3 >= createdDate);
                if (isMatch)
                {
                    // Blobs rejected by the date filter are skipped with no log line.
                    Console.WriteLine(string.Format("Download Block blob of length {0}: {1}", blob.Properties.Length, blob.Uri));

                    //上書きでファイルを作成
                    blob.DownloadToFile(filePath, FileMode.Create);
                }
            }
            else
            {
                //上書きでファイルを作成
                blob.DownloadToFile(filePath, FileMode.Create);
                // FileMode.Create replaces any existing local file of the same name.
                Console.WriteLine(string.Format("Downloaded blob file {0}", blob.Uri));
            }
        }

        #region Blobから情報取得
        #region クラウド側からbyte型取得
        /// <summary>
        /// 指定したContainer、blobstoragePathのファイルコンテンツをMemoryStream型で取得
        /// </summary>
        /// <param name="containerName">container名</param>
        /// <param name="blobName">blob名</param>
        /// <param name="fileContent">取得したファイルコンテンツ（MemoryStream型）</param>
        /// <returns></returns>
        public static bool GetBlobStorageFileContent(string containerName, string blobName, out MemoryStream fileContent)
        {
            // Returns true only when both the container and the blob exist and the download
            // finished. In every other case, including any exception, it returns false, and
            // fileContent is never null.
            bool GetFileContent = false;
            // The stream belongs to the caller, who must dispose it. After a download its position
            // is at the end, so the caller has to rewind it before reading; after a failure it may
            // hold partial data.
            fileContent = new MemoryStream();

            try
            {
                //参照するCloud Blob Containerを取得
                CloudBlobContainer blob = GetCloudBlobContainer(containerName);
                // Exists sends a request each time, so a successful read costs three round trips:
                // container check, blob check and download.
                if (blob.Exists())
                {
                    //参照するCloud Blobを取得
                    CloudBlockBlob cloudBlockBlob = blob.GetBlockBlobReference(blobName);
                    if (cloudBlockBlob.Exists())
                    {
                        //blobのファイル情報を取得しMemoryStream型に格納
                        cloudBlockBlob.DownloadToStream(fileContent);
                        GetFileContent = true;
                    }
                    else
                    {
                        GetFileContent = false;
                    }
                }
                else
                {
                    GetFileContent = false;
                }
            }
            catch (Exception ex)
            {
                // Errors go to Application Insights instead of the debug log used by the other
                // methods, and are not rethrown; the method still returns false.
                ApplicationInsightsTelemetry.TrackException(ex);
            }

            return GetFileContent;
        }
        #endregion
        #endregion
    }
}
