/*
 * Downloads product content from the QPD API, unpacks the QPD, MRV and RFA files it contains into
 * ProductData streams, applies modifications, finalizes the data and decides whether RFA or
 * QPD/MRV is used for the insert. HandleProductDataStreams runs that path in order:
 * GetProductAttachmentStream fetches the ZIP from a URL built by GetAttachmentUrl,
 * SetStreamBasedOnType hands it to UnzipStreams, then HandleModifications, FinalizeData and
 * DefineUseRfa run before a final stream check. A second path, TryFillDataFields to FillDataFields
 * to FillDataFieldsFromCloud, gathers reference GUIDs whose cloud data is missing, posts them to
 * the products endpoint and fills each ProductData from the JSON reply. Failures are raised as
 * MCCException carrying a ResourceCode, and most methods let an MCCException that is already
 * raised pass through unchanged. SaveDataToTempFolder separately writes the QPD bytes to a
 * timestamped file in the temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using RenriRix.Data;
using RenriRix.Exceptions;
using RenriRix.Factories;
using RenriRix.Data.PartnerApi;
using RenriRix.Enums;
using RenriRix.Extensions;
using RenriRix.Interfaces;
using Newtonsoft.Json;

namespace RenriRix.Handlers
{
    /// <summary>
    /// Holds no state of its own; each method works on the ProductData passed in and reads
    /// endpoint, proxy, cloud and registry settings through ConfigManager.
    /// </summary>
    public static class ProductDataHandler
    {
        /// <summary>
        /// Runs at most one finalization step and returns quietly when data or info is null or when
        /// neither a QPD nor an MRV stream is present.
        /// </summary>
        public static void FinalizeData(IDalneNexSearchProductsArgs info, ProductData data)
        {
            try
            {
                // The data null test comes first, so the short-circuit keeps HasQpdStream and
                // HasMrvStream from being read on a null object.
                if (data == null || (!data.HasQpdStream && !data.HasMrvStream) || info == null)
                {
                    return;
                }

                // When both streams exist the MRV branch wins and the QPD branch is never reached;
                // SetAdditionalProductData gets true here and false in the QPD-only fallback
                // below.
                if (data.HasMrvStream)
                {
                    QpdUtils.SetAdditionalProductData(data, true);
                }
                else if (data.HasQpdStream)
                {
                    // [MCC-476] Add search by variant id, this is a workaround so
                    // data can be stored with the key used in the creation mechanism.
                    if (info.CreateSizeDatabase && string.IsNullOrEmpty(data.VariantID))
                        data.VariantID = data.ProductID;

                    // CreateSizeDatabase is tested before CreateFamilyDatabase, so when both flags
                    // are set only the size database is built.
                    if (info.CreateSizeDatabase)
                    {
                        HandleCreateSizeDatabase(info, data);
                    }
                    else if (info.CreateFamilyDatabase)
                    {
                        HandleCreateFamilyDatabase(info, data);
                    }
                    else
                    {
                        QpdUtils.SetAdditionalProductData(data, false);
                    }
                }
            }
            catch (MCCException)
            {
                // An MCCException already carries its own resource code, so it is rethrown as is
                // rather than being wrapped as ErrorFinalizeDataFailed.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure is wrapped with ErrorFinalizeDataFailed, keeping the original
                // exception as the inner one.
                throw MCCExceptionFactory
                    .CreateMCCException(ResourceCode.ErrorFinalizeDataFailed, ex);
            }
        }

        /// <summary>
        /// Logs at INFO level, then delegates to QpdUtils.ApplyModifications;
        /// HandleProductDataStreams passes data.HasMrvStream as the flag, so the MRV stream is the
        /// target whenever one exists.
        /// </summary>
        public static void HandleModifications(ProductData data, bool useMrvInsteadOfQpd = false)
        {
            try
            {
                ErrorHandler.LogError(
                    $"Handling modifications for: {data.ToShortProductInfoString()}",
                    ErrorLevel.INFO);

                QpdUtils.ApplyModifications(data, useMrvInsteadOfQpd);
            }
            catch (MCCException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // The null check lets the wrapped message be built even without data; a null msg
                // interpolates as empty text after "data:".
                var msg = data != null
                    ? data.ToShortProductInfoString()
                    : null;

                throw MCCExceptionFactory
                    .CreateMCCException(
                        ResourceCode.ErrorApplySelectionToolModifications,
                        ex,
                        $"ApplyModifications throw an exception. data: {msg}");
            }
        }

        /// <summary>
        /// Same log-then-delegate pattern as HandleModifications, for QpdUtils.CreateSizeDatabase;
        /// FinalizeData calls it only after VariantID has been defaulted to ProductID when empty.
        /// </summary>
        private static void HandleCreateSizeDatabase(IDalneNexSearchProductsArgs info, ProductData data)
        {
            try
            {
                ErrorHandler.LogError(
                    $"Handling create size database for: {data.ToShortProductInfoString()}",
                    ErrorLevel.INFO);

                QpdUtils.CreateSizeDatabase(info, data);
            }
            catch (MCCException)
            {
                throw;
            }
            catch (Exception ex)
            {
                var msg = data != null
                    ? data.ToShortProductInfoString()
                    : null;

                // Non-MCC failures become ErrorCreateSizeDatabaseFailed with the product summary
                // appended to the message.
                throw MCCExceptionFactory
                    .CreateMCCException(
                        ResourceCode.ErrorCreateSizeDatabaseFailed,
                        ex,
                        $"CreateSizeDatabase throw an exception. See log for additional details. data: {msg}");
            }
        }

        /// <summary>
        /// Same pattern for QpdUtils.CreateFamilyDatabase; FinalizeData reaches it only when
        /// CreateSizeDatabase is off and CreateFamilyDatabase is on.
        /// </summary>
        private static void HandleCreateFamilyDatabase(IDalneNexSearchProductsArgs info, ProductData data)
        {
            try
            {
                ErrorHandler.LogError(
                    $"Handling create family database for: {data.ToShortProductInfoString()}",
                    ErrorLevel.INFO);

                QpdUtils.CreateFamilyDatabase(info, data);
            }
            catch (MCCException)
            {
                throw;
            }
            catch (Exception ex)
            {
                var msg = data != null
                    ? data.ToShortProductInfoString()
                    : null;

                throw MCCExceptionFactory
                    .CreateMCCException(
                        ResourceCode.ErrorCreateFamilyDatabaseFailed,
                        ex,
                        $"CreateFamilyDatabase throw an exception. See log for additional details. data: {msg}");
            }
        }

        /// <summary>
        /// Builds the file base name as ProductID, or ProductID_VariantID when a variant exists,
        /// and removes characters the file system rejects; for ProductID "A/1" and VariantID "B"
        /// the name becomes "A1_B".
        /// </summary>
        public static string SaveDataToTempFolder(IProductData data)
        {
            string name = (data.ProductID + ((!string.IsNullOrEmpty(data.VariantID)) ? "_" + data.VariantID : ""));
            char[] invalidChars = Path.GetInvalidFileNameChars();
            name = new string(name.Where(c => !invalidChars.Contains(c)).ToArray());

            // The whole QPD stream length sizes the buffer so the bytes can be written with a
            // single call in SaveDataToTempFile.
            int length = (int)data.QpdStream.Length;
            byte[] data2 = new byte[length];
            data.QpdStream.Read(data2, 0, length);
            // The returned path is null when writing failed, so callers need to handle a null
            // result.
            return SaveDataToTempFile(data2, name);
        }

        /// <summary>
        /// Writes the bytes to a RenriRix folder under the user temp path, creating it when absent,
        /// and returns the full file path; any exception yields null instead of being raised.
        /// </summary>
        private static string SaveDataToTempFile(byte[] data, string name)
        {
            try
            {
                // Path.GetTempPath returns a path ending in a directory separator, which is why no
                // separator is inserted before RenriRix.
                string tempPath = $@"{Path.GetTempPath()}RenriRix";

                if (!Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }

                // The UTC timestamp has second resolution, so two saves of the same product within
                // one second target the same path and File.WriteAllBytes replaces the earlier
                // file.
                var filePath = $@"{tempPath}\{name}_{DateTime.UtcNow.ToString("yyyyMMddHHmmss")}.qpd";
                File.WriteAllBytes(filePath, data);
                return filePath;
            }
            catch (Exception)
            {
                // Just ignore the error, no special handling needed.
                return null;
            }
        }

        /// <summary>
        /// Starts from the QpdApi base URL and appends a path chosen by content type; the base is
        /// concatenated directly, so it has to end with a slash, unlike the products URL in
        /// GetProductDataJson, which trims and adds its own.
        /// </summary>
        public static string GetAttachmentUrl(
            ProductData data,
            ContentType type = ContentType.QPD,
            ITokenProvider tokenProvider = null)
        {
            string result = ConfigManager.Endpoint.GetUrl(DalneNexUrl.QpdApi);

            switch (type)
            {
                case ContentType.QPD:
                case ContentType.MRV:
                    // Example: ManufacturerReference "m" and AttachmentReference "a" give
                    // "{base}api/attachment/m/a"; if either is empty and ProductReference is "p"
                    // the result is "{base}api/qpd/p"; with all three empty an MCCException is
                    // raised.
                    if (!string.IsNullOrEmpty(data.ManufacturerReference) && !string.IsNullOrEmpty(data.AttachmentReference))
                        result = $"{result}api/attachment/{data.ManufacturerReference}/{data.AttachmentReference}";
                    else if (!string.IsNullOrEmpty(data.ProductReference))
                        result = $"{result}api/qpd/{data.ProductReference}";
                    else
                        throw MCCExceptionFactory
                            .CreateMCCException(
                                ResourceCode.ErrorQpdReferencesMissing,
                                "All returned QPD references where null. Download link to the QPD file cannot be created.");
                    break;

                case ContentType.RFA:
                    // RFA downloads need both the manufacturer reference and the first RFA
                    // attachment reference; there is no product-reference fallback as there is for
                    // QPD and MRV.
                    if (!string.IsNullOrEmpty(data.ManufacturerReference) && !string.IsNullOrEmpty(data.FirstRfaAttachmentRef))
                        result = $"{result}api/attachment/{data.ManufacturerReference}/{data.FirstRfaAttachmentRef}";
                    else
                        throw MCCExceptionFactory
                            .CreateMCCException(
                                ResourceCode.ErrorRfaReferencesMissing,
                                "All returned RFA references where null. Download link to the RFA file cannot be created.");
                    break;

                case ContentType.ZIP:
                    // Only ProductReference is checked; TargetPlatform forms the last path segment
                    // and is assigned by HandleProductDataStreams before the download starts.
                    if (!string.IsNullOrEmpty(data.ProductReference))
                        result = $"{result}api/connect/attachment/{data.ProductReference}/{data.TargetPlatform}";
                    else
                        throw MCCExceptionFactory
                            .CreateMCCException(
                                ResourceCode.ErrorQpdReferencesMissing,
                                "Product references where null. Download link to the ZIP file cannot be created.");
                    break;

                default:
                    // ContentType.Unknown and any other unlisted value end here.
                    throw MCCExceptionFactory
                        .CreateMCCException(
                            ResourceCode.ErrorQpdReferencesMissing,
                            $"Unknown content type, '{type}' to be downloaded.");
            }

            // Only this token path adds a query string, which is why GetProductAttachmentStream
            // logs the URL cut at '?', keeping the token out of the log.
            if (tokenProvider != null)
                result += $"?applicationId={"belvilix19"}&token={tokenProvider.GetToken()}";

            return result;
        }

        /// <summary>
        /// Requires a ZIP to be available on the cloud and throws ErrorQpdReferencesMissing
        /// otherwise; every other step then depends on the order below.
        /// </summary>
        public static void HandleProductDataStreams(
            ProductData data,
            DalneNexConnectionInfo info,
            ITokenProvider tokenProvider)
        {
            if (!data.HasZipAvailableOnCloud)
            {
                throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorQpdReferencesMissing);
            }

            // Must be set before the download because GetAttachmentUrl puts TargetPlatform into
            // the ZIP URL.
            data.TargetPlatform = info.Platform;
            ContentType zipType = ContentType.ZIP;
            // The application ID from the cloud configuration decides in
            // GetProductAttachmentStream whether the token goes into the query string or into an
            // authorization header.
            var stream = GetProductAttachmentStream(data, ConfigManager.CloudApi.GetApplicationIdForDownload(info), tokenProvider, zipType);

            // A ZIP type routes the stream to UnzipStreams, which may set any mix of the QPD, MRV
            // and RFA streams on data.
            SetStreamBasedOnType(data, stream, zipType);

            // Handle possible user modifications to data if needed
            if (data.HasQpdStream || data.HasMrvStream)
            {
                // Modifications run before finalization so the finalized data reflects them;
                // passing HasMrvStream matches the MRV priority in FinalizeData.
                HandleModifications(data, data.HasMrvStream);
                FinalizeData(info, data);
            }

            // DefineUseRfa assigns UseRfa on every path, so the UseRfa.Value read in the log line
            // below cannot hit a null.
            DefineUseRfa(data, info.IsBelviLixUser(), info.IsSelectionTool());
            ErrorHandler.LogError($"Using {(data.UseRfa.Value ? $"RFA ({nameof(data.QpdRfaFileName)} = \"{data.QpdRfaFileName}\")" : "QPD (or MRV)")} for {data.ProductCode ?? data.ProductID} insert.", ErrorLevel.INFO);


            // Check if RFA is preferred and if it exists.
            if (data.UseRfa != null
                && data.UseRfa.Value
                && !data.HasRfaStream)
            {
                // RFA was chosen, by preference or because a file name was known, but no RFA file
                // arrived in the ZIP.
                throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorRfaReferencesMissing, "RFA stream is missing.");
            }
            // Check that we are ready to upload
            else if (!data.HasDataStream)
            {
                // Also reached when RFA is selected and present, so HasDataStream is checked in
                // every case that does not throw above.
                throw MCCExceptionFactory.CreateMCCException(ResourceCode.ErrorMissingProductData, "No data stream exists.");
            }
        }

        /// <summary>
        /// Single-format types assign the stream straight to the matching property, while ZIP is
        /// unpacked; HandleProductDataStreams only ever passes ZIP here.
        /// </summary>
        private static void SetStreamBasedOnType(ProductData data, MemoryStream stream, ContentType type)
        {
            switch (type)
            {
                case ContentType.QPD:
                    data.QpdStream = stream;
                    break;

                case ContentType.MRV:
                    data.MrvStream = stream;
                    break;

                case ContentType.RFA:
                    data.RfaStream = stream;
                    break;

                case ContentType.ZIP:
                    UnzipStreams(data, stream);
                    break;

                default:
                    throw MCCExceptionFactory
                        .CreateMCCException(
                            ResourceCode.ErrorQpdReferencesMissing,
                            $"Unknown content type, '{type}' to be downloaded.");
            }
        }

        /// <summary>
        /// Decides UseRfa in a fixed order: a forced false for the two callers named in the comment
        /// below, then a stated preference, then automatic detection from the streams and names
        /// that are present.
        /// </summary>
        private static void DefineUseRfa(ProductData data, bool isBelviLixUse, bool isSelectionTool)
        {
            // BelviLix does not support read only RFA files. Selection tool does not support RFA files as part of API.
            if (isBelviLixUse || isSelectionTool)
            {
                data.UseRfa = false;
                return;
            }

            // An existing UseRfa value counts as the preference; the registry setting can only
            // raise it to true and never lowers it to false.
            bool? preference = data.UseRfa;

            // Preference from registry.
            if (ConfigManager.Registry.PreferRfa)
                preference = true;

            // Determine automatically if RFA is available.
            var autoSelectRfa = data.HasRfaStream
                || !string.IsNullOrEmpty(data.QpdRfaFileName);
            if (autoSelectRfa && !data.HasRfaStream && !string.IsNullOrEmpty(data.QmodelId_2013))
                autoSelectRfa = false; // Don't select RFA if the content doesn't officially support it and there is no RFA provided.

            // Preference overrides auto selection.
            if (preference != null)
            {
                data.UseRfa = preference.Value;
            }
            else // If no preference has been defined, fallback to automatic selection.
            {
                // Example: UseRfa null, registry off, no RFA stream, QpdRfaFileName "x.rfa" and an
                // empty QmodelId_2013 give autoSelectRfa true, so UseRfa becomes true and
                // HandleProductDataStreams then raises the missing RFA stream error.
                data.UseRfa = autoSelectRfa;
            }
        }

        /// <summary>
        /// This method takes the provided zipped MemoryStream and processes its content.
        /// It attempts to retrieve supported formats (RFA, QPD and MRV) from the ZIP archive.
        /// Each matching, supported file format found will be unzipped to the appropriate ProductData value.
        /// It is possible that ProductData will get RFA, QPD and MRV content if they are available in the ZIP archive.
        /// </summary>
        public static void UnzipStreams(ProductData data, MemoryStream zipStream)
        {
            try
            {
                // A null, unreadable or empty stream raises ArgumentNullException, which the
                // general catch below turns into ErrorZipUnzipFailed.
                if (zipStream == null || !zipStream.CanRead || zipStream.Length == 0)
                    throw new ArgumentNullException(nameof(zipStream));

                // Unzip the provided zip stream.
                using (var zipArchive = new ZipArchive(zipStream, ZipArchiveMode.Read, false))
                {
                    // Both maps are keyed by the upper-cased extension, and after the loop their
                    // contents are logged as "KEY x count".
                    var knownTypeCount = new Dictionary<string, int>();
                    var unknownTypeCount = new Dictionary<string, int>();

                    foreach (var file in zipArchive.Entries)
                    {
                        // ZipArchiveEntry.Name is empty for directory entries, whose full name
                        // ends in a slash, so those are logged and skipped.
                        if (string.IsNullOrEmpty(file.Name))
                        {
                            ErrorHandler.LogError("Zipped entry name is null or empty!", ErrorLevel.INFO);
                            continue;
                        }

                        var entryStream = file.Open();

                        using (var itemStream = new MemoryStream())
                        {
                            entryStream.CopyTo(itemStream);

                            // "Part.qpd" gives ".qpd", then "qpd", then "QPD"; an entry without an
                            // extension yields an empty key and is counted as unsupported.
                            var suffix = Path.GetExtension(file.Name)
                                .Trim('.')
                                .ToUpper();

                            switch (suffix)
                            {
                                case "MRV":
                                {
                                    // The bytes are copied into a new MemoryStream that outlives
                                    // the disposed itemStream; if several entries share a type,
                                    // each later one replaces the stream, so the last in archive
                                    // order wins while the count records all of them.
                                    data.MrvStream = new MemoryStream(itemStream.ToArray());
                                    knownTypeCount.IncreaseValue(suffix);
                                    break;
                                }
                                case "QPD":
                                {
                                    data.QpdStream = new MemoryStream(itemStream.ToArray());
                                    knownTypeCount.IncreaseValue(suffix);
                                    break;
                                }
                                case "RFA":
                                {
                                    data.RfaStream = new MemoryStream(itemStream.ToArray());
                                    // If no RFA name is provided and backend hasn't provided it, store it from the file name. This is the preferred logic due to some files use different vendor code internally.
                                    if (string.IsNullOrEmpty(data.QpdRfaFileName))
                                        data.QpdRfaFileName = file.Name;
                                    // QpdRfaFileName is set only from the first RFA entry seen
                                    // when no name was already provided, even if a later RFA entry
                                    // replaces the stream.
                                    knownTypeCount.IncreaseValue(suffix);
                                    break;
                                }
                                default:
                                {
                                    unknownTypeCount.IncreaseValue(suffix);
                                    break;
                                }
                            }
                        }
                    }

                    if (knownTypeCount.Count > 0)
                    {
                        var knownTypes = string.Join(
                            ", ",
                            knownTypeCount.ToList().ConvertAll(kvp => $"{kvp.Key} x {kvp.Value}"));

                        ErrorHandler.LogError(
                            $"Product data ZIP contained the following supported file types: {knownTypes}",
                            ErrorLevel.INFO);
                    }

                    // Unsupported entries are still read into memory above but are only counted
                    // and logged, never stored.
                    if (unknownTypeCount.Count > 0)
                    {
                        var unknownTypes = string.Join(
                            ", ",
                            unknownTypeCount.ToList().ConvertAll(kvp => $"{kvp.Key} x {kvp.Value}"));

                        ErrorHandler.LogError(
                            $"Product data ZIP contained the following unsupported file types: {unknownTypes}",
                            ErrorLevel.INFO);
                    }
                }
            }
            catch (MCCException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw MCCExceptionFactory
                    .CreateMCCException(ResourceCode.ErrorZipUnzipFailed, ex);
            }
        }

        /// <summary>
        /// Downloads the product data MemoryStream from the server.
        /// </summary>
        /// <param name="applicationId">Identifier for app type to use in download.</param>
        /// <returns>The memory stream containing downloaded product data.</returns>
        public static MemoryStream GetProductAttachmentStream(ProductData data, string applicationId, ITokenProvider tokenProvider, ContentType type = ContentType.QPD)
        {
            try
            {
                if (string.IsNullOrEmpty(applicationId))
                    throw new ArgumentException("The given application ID is null or empty.", nameof(applicationId));
                if (type == ContentType.Unknown)
                    throw new ArgumentException("The given content type is unknown.", nameof(type));

                string qpdUrl;
                var webClient = new WebClient();

                webClient.Proxy = ConfigManager.Proxy.ActiveWebProxy;

                // "belvilix" is rejected as obsolete, "belvilix19" puts the token in the query
                // string through tokenProvider, and "dalnenex" builds a URL without a token and
                // sends the token stored on data as an authorization header.
                switch (applicationId)
                {
                    // [MCC-114] Remove the "legacy" product data download option.
                    case "belvilix":
                        throw new ArgumentException ("An obsolete application ID was given as an argument.",nameof(applicationId));

                    case "belvilix19":
                        qpdUrl = GetAttachmentUrl(data, type, tokenProvider);
                        break;

                    case "dalnenex":
                        qpdUrl = GetAttachmentUrl(data, type);
                        DalneNexAuthenticationHandler.AddAuthorizationHeader(webClient, data.DalneNexTokenSchema, data.DalneNexToken);
                        break;

                      default:
                        throw new ArgumentException("An invalid application ID was given as an argument.", nameof(applicationId));
                }

                // Splitting at '?' logs only the path, so a query-string token never reaches the
                // log.
                ErrorHandler.LogError($"Attempting to download product data stream from '{qpdUrl.Split('?')[0]}'", ErrorLevel.INFO);

                var response = webClient.DownloadData(qpdUrl);
                if (response == null)
                    throw new Exception("No data downloaded");

                ErrorHandler.LogError($"Downloaded {response.Length} bytes from the url.", ErrorLevel.INFO);
                return new MemoryStream(response);
            }
            catch (WebException ex)
            {
                // statusCode is text such as "(HTTP 404)" when the server answered and null when
                // no HTTP response exists, for example on a failed connection.
                var response = ex.Response as HttpWebResponse;

                var statusCode = response != null
                    ? $"(HTTP {(int)response.StatusCode})"
                    : null;

                // HTTP statuses are mapped first: 404, 410 and 301 mean missing data, 408 and 504
                // mean timeout, 429 means downloads exhausted; any other status falls through to
                // the transport mapping below.
                if (response != null) {
                    switch(response.StatusCode)
                    {
                        case HttpStatusCode.Gone:
                        case HttpStatusCode.NotFound:
                        case HttpStatusCode.Moved:
                          throw MCCExceptionFactory
                            .CreateMCCException(
                                ResourceCode.ErrorQpdDownloadFailedMissingData,
                                statusCode,
                                ex);
                        case HttpStatusCode.RequestTimeout:
                        case HttpStatusCode.GatewayTimeout:
                            throw MCCExceptionFactory
                                .CreateMCCException(
                                    ResourceCode.ErrorQpdDownloadFailedTimeout,
                                    statusCode,
                                    ex);
                        // 429 is the HTTP Too Many Requests status and is cast from its number.
                        case (HttpStatusCode)429:
                            throw MCCExceptionFactory
                                .CreateMCCException(
                                    ResourceCode.ErrorDownloadsExhausted,
                                    statusCode,
                                    ex);
                    }
                }

                // Used when there was no response or the HTTP status was not mapped above; a
                // ProtocolError with an unmapped status such as 500 lands in the default case.
                switch (ex.Status)
                {
                    case WebExceptionStatus.ConnectFailure:
                    case WebExceptionStatus.ReceiveFailure:
                    case WebExceptionStatus.SendFailure:
                    case WebExceptionStatus.PipelineFailure:
                    case WebExceptionStatus.ConnectionClosed:
                        throw MCCExceptionFactory
                            .CreateMCCException(
                                ResourceCode.ErrorQpdDownloadFailedNetworkError,
                                statusCode,
                                ex);

                    case WebExceptionStatus.Timeout:
                        throw MCCExceptionFactory
                            .CreateMCCException(
                                ResourceCode.ErrorQpdDownloadFailedTimeout,
                                statusCode,
                                ex);

                    case WebExceptionStatus.RequestProhibitedByProxy:
                        throw MCCExceptionFactory
                            .CreateMCCException(
                                ResourceCode.ErrorQpdDownloadFailedProxyError,
                                statusCode,
                                ex);

                    default:
                        throw MCCExceptionFactory
                            .CreateMCCException(
                                ResourceCode.ErrorQpdDownloadFailed,
                                statusCode,
                                ex);
                }
            }
            catch (MCCException)
            {
                // Exceptions thrown inside the WebException handler are not caught by these
                // sibling handlers, so the codes chosen there leave unchanged.
                throw;
            }
            catch (Exception ex)
            {
                // Argument errors from the checks above, and the "No data downloaded" case, all
                // surface as ErrorQpdDownloadFailed.
                throw MCCExceptionFactory
                    .CreateMCCException(
                        ResourceCode.ErrorQpdDownloadFailed,
                        ex,
                        "Product data download failed, see inner exception (in log) for more details.");
            }
        }

        /// <summary>
        /// Returns false for a null or empty set and for any failure, logging it instead of
        /// throwing; returns true also when no data was missing and nothing was fetched.
        /// </summary>
        public static bool TryFillDataFields(ProductDataSet dataSet)
        {
            try
            {
                if (dataSet == null || !dataSet.HasProductDatas())
                    return false;

                FillDataFields(dataSet);
                return true;
            }
            catch (MCCException ex)
            {
                ErrorHandler.LogError(ex);
                return false;
            }
            catch (Exception ex)
            {
                ErrorHandler.LogError(
                    $"Failed to fill product data fields from Cloud. {ex}",
                    ErrorLevel.INFO);
                return false;
            }
        }

        /// <summary>
        /// Every exception type derives from Exception, so an MCCException from the cloud call is
        /// wrapped again here as ErrorMetaDataHandling; only a raw WebException gets the HTTP
        /// status text added.
        /// </summary>
        public static void FillDataFields(ProductDataSet dataSet)
        {
            try
            {
                FillDataFieldsFromCloud(dataSet);
            }
            catch (WebException ex)
            {
                var response = ex.Response as HttpWebResponse;

                var statusCode = response != null
                    ? $"(HTTP {(int)response.StatusCode})"
                    : null;

                throw MCCExceptionFactory
                    .CreateMCCException(
                        ResourceCode.ErrorMetaDataHandling,
                        statusCode,
                        ex,
                        "Failed to fill product data fields from PartnerAPI.");
            }
            catch (Exception ex)
            {
                throw MCCExceptionFactory
                    .CreateMCCException(
                        ResourceCode.ErrorMetaDataHandling,
                        ex,
                        "Failed to fill product data fields.");
            }
        }

        /// <summary>
        /// Requests only the GUIDs still missing cloud data and returns without a request when
        /// there are none.
        /// </summary>
        private static void FillDataFieldsFromCloud(ProductDataSet dataSet)
        {
            var refGuids = GetRefGuidsWithMissingData(dataSet);
            if (refGuids == null || refGuids.Count == 0)
                return;

            // Force usage of Task.Result in the main thread to prevent deadlocking the threads.
            var configuredAwaiter = SynchronizationContext.Current;
            // The previous context is restored in the finally block below, so the caller's context
            // comes back even when the request fails.
            SynchronizationContext.SetSynchronizationContext(null);

            string json;
            try
            {
                json = GetProductDataJson(refGuids)
                    .ConfigureAwait(false)
                    .GetAwaiter()
                    .GetResult();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(configuredAwaiter);
            }

            // An empty reply is treated as a failure rather than as "no products found".
            if (string.IsNullOrEmpty(json))
                throw MCCExceptionFactory
                    .CreateMCCException(ResourceCode.ErrorGetProductMetaData);

            var result = JsonConvert.DeserializeObject<GetProductDatasResult>(json);

            // Every item is matched against the reply, including those whose data was not missing;
            // GetProduct returning null leaves that item unchanged.
            foreach (var data in dataSet.ProductDataList)
            {
                var product = result.GetProduct(data.ProductReference);
                if (product != null)
                {
                    data.FillCloudData(product);
                }

                if (string.IsNullOrEmpty(data.VariantReference))
                    continue;

                // Variant data is applied after product data to the same ProductData object, and
                // only when a variant reference exists.
                product = result.GetProduct(data.VariantReference);
                if (product != null)
                {
                    data.FillCloudData(product);
                }
            }
        }

        /// <summary>
        /// Posts a JSON body with From 0 and the reference GUIDs to the products endpoint and
        /// returns the raw response text; WebClient.UploadString uses POST by default, and any
        /// failure is wrapped as ErrorGetProductMetaData.
        /// </summary>
        public static async Task<string> GetProductDataJson(HashSet<string> refGuids)
        {
            try
            {
                using (var client = new WebClient())
                {
                    var url = ConfigManager.Endpoint.GetUrl(DalneNexUrl.QpdApi);
                    // Trimming first avoids a double slash: a base of "x/" or "x" both become
                    // "x/api/products".
                    url = url.TrimEnd('/') + "/api/products";

                    client.Proxy = ConfigManager.Proxy.ActiveWebProxy;

                    // To accept "application/json" response from the server
                    client.Headers.Add("Content-Type", "application/json");
                    client.Headers.Add("Accept", "application/json");

                    var arg = new GetProductDatasArgs
                    {
                        From = 0,
                        ProductReferenceGuids = refGuids
                    };
                    var jsonString = JsonConvert.SerializeObject(arg);

                    var result = await client
                        .UploadStringTaskAsync(url, jsonString)
                        .ConfigureAwait(false);
                    return result;
                }
            }
            catch (Exception ex)
            {
                throw MCCExceptionFactory
                    .CreateMCCException(
                        ResourceCode.ErrorGetProductMetaData,
                        ex);
            }
        }

        /// <summary>
        /// Collects product and variant reference GUIDs whose cloud data is missing; the HashSet
        /// ensures a GUID shared by several items is requested only once.
        /// </summary>
        private static HashSet<string> GetRefGuidsWithMissingData(ProductDataSet dataSet)
        {
            if (dataSet == null || !dataSet.HasProductDatas())
                return null;

            var result = new HashSet<string>();

            foreach (var data in dataSet.ProductDataList)
            {
                // One item without a product reference aborts the whole collection with
                // ArgumentException, which FillDataFields wraps as ErrorMetaDataHandling.
                if (string.IsNullOrEmpty(data.ProductReference))
                    throw new ArgumentException("ProductData is missing product reference GUID.");

                if (data.IsMissingProductCloudData())
                {
                    result.Add(data.ProductReference);
                }

                // Variant data is only considered when a variant reference exists, matching the
                // lookup order in FillDataFieldsFromCloud.
                if (string.IsNullOrEmpty(data.VariantReference))
                    continue;

                if (data.IsMissingVariantCloudData())
                {
                    result.Add(data.VariantReference);
                }
            }

            return result;
        }
    }
}
