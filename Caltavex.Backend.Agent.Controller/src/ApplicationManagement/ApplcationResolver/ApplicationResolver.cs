/*
 * Resolves an executable path into an ApplicationProperties object that holds the file's version
 * details, its hash, its signature data and the installer products it belongs to (MSI packages or
 * registry uninstall entries), using a database cache reached through ApplicationDB. The first
 * call to InitializeApplicationCache, made directly or by a lookup, starts one thread. That thread
 * creates the database wrapper, merges each installed MSI package's executable file table and the
 * registry product list into the cache, and then sets an event. Resolve,
 * GetMsiOfInstalledApplication and GetApplicationFiles all wait on that event. Resolve either
 * validates and reuses the cached rows for the file or resolves the file from disk and stores it,
 * and both paths can refresh the MSI cache. Products newly stored in the cache are announced
 * through the FirstApplicationExecution event, and most errors reach callers as
 * SOperationAbortedException with an error code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Data;

using Caltavex.Utils.Exceptions;
using Caltavex.Common.Policy.Inspector;
using Caltavex.ApplicationManagement;
using Caltavex.Utils.Trace;
using Caltavex.Utils.DB;
using Caltavex.Utils;

namespace Caltavex.Backend.Agent.Controller.ApplicationManagement.ApplcationResolver
{
    /// <summary>
    /// Signature of FirstApplicationExecution; the handler receives the MsiProduct or RegProduct
    /// that was just added to the cache.
    /// </summary>
    public delegate void OnFirstApplicationExecution(Product product);

    /// <summary>
    /// One instance shares appDb_ between the initialization thread and its callers; the lookup
    /// methods touch the database only after cacheReady_ has been set.
    /// </summary>
    public class ApplicationResolver
    {
        /// <summary>
        /// Outcome of CompareMSIWithDB_. DoNothing means the stored and current package timestamps
        /// are equal. UpdateFilesOnly means the package is older than the stored one, so only its
        /// file rows are rewritten. Update means the package is newer or not stored yet, so its MSI
        /// row is also replaced and the event is fired.
        /// </summary>
        private enum MSIDBComparisonResults
        {
            DoNothing,
            UpdateFilesOnly,
            Update,
        }

        private Tracer tracer_ = null;
        /// <summary>
        /// Passed to HasCacheValidationIntervalElapsed; while that returns false, rows matched by
        /// executable hash are reused without checking the file on disk.
        /// </summary>
        private int cacheValidationInterval_;
        /// <summary>
        /// Null until InitInstallerArray runs on the initialization thread; ResetReportingIndicator
        /// checks for null because it does not wait for the cache.
        /// </summary>
        private ApplicationDB appDb_;
        private IDBManagerFactory dbFactory_;
        /// <summary>
        /// Manual-reset, so once set it stays signaled and every later WaitOne returns at once.
        /// </summary>
        private ManualResetEvent cacheReady_;
        /// <summary>
        /// 0 until the first InitializeApplicationCache call swaps it to 1; it is never reset, so
        /// initialization starts at most once per instance.
        /// </summary>
        private int initWasInitiated_;
        /// <summary>
        /// Raised synchronously on whichever thread stores the new product: the initialization
        /// thread, or a thread running Resolve.
        /// </summary>
        public event OnFirstApplicationExecution FirstApplicationExecution;

        public ApplicationResolver( Tracer tracerIn, IDBManagerFactory dbFactory, int cacheValidationInterval)
        {
            tracerIn.Info("ApplicationResolver");
            tracer_ = tracerIn;
            cacheValidationInterval_ = cacheValidationInterval;
            cacheReady_ = new ManualResetEvent(false);
            dbFactory_ = dbFactory;
        }
        /// <summary>
        /// Waits for the cache, then resolves the file from cached rows when a row exists and from
        /// disk when it does not; the filled properties are traced and returned.
        /// </summary>
        public ApplicationProperties Resolve(string fileName)
        {
            // The first lookup on an instance also starts initialization here, so it can block for
            // the whole MSI and registry enumeration.
            WaitForCacheReady();
            DateTime startTime = DateTime.Now;
            tracer_.Info("Resolve file: {0}, Start time: {1}", fileName, startTime.ToString());
            ApplicationProperties appProps = new ApplicationProperties(fileName, tracer_);
            try
            {
                ResolutionType resolutionType;
                // resolutionType reports how the rows were matched, such as by executable hash or
                // by file name; a file can have several rows, one per installer.
                DataTable table = appDb_.LookupFile(appProps, out resolutionType);
                if (table != null && table.Rows.Count != 0)
                {

                    // Read from the row as first looked up, before ResolveAlreadyExistingFile can
                    // rewrite the stored indicator.
                    bool isFirstTime = Convert.ToBoolean(table.Rows[0][table.Columns.IndexOf("IsFirstTime")]);
                    ResolveAlreadyExistingFile(table, appProps, resolutionType);

                    ///Workaround for BUG #8898,  Dropbox was partialy cached since UninstalLocation is not filles. 
                    //We are going to re-resolve only MSI Name and create a new InstallerPropArray that contains a cached one and the new one)
                    if (ShouldReResolve_(appProps, isFirstTime))
                    {
                        tracer_.Info("Re-resolving application {0}", appProps.ExeProp.FullName);
                        // The stored standalone record for this hash and the installers already
                        // collected are discarded, so ResolveFirstTime starts from an empty
                        // installer list.
                        appDb_.DeleteStandAloneExe(appProps.ExeProp.ExecutableHash);
                        appProps.InstallerPropArray.Clear();
                        ResolveFirstTime(appProps);
                        // Written as the string False, the same form the rest of the class
                        // compares against.
                        appDb_.UpdateFileReportingIndicator(table, false.ToString());
                    }

                }
                else
                {
                    // No cached row: full resolution from disk, followed by an MSI refresh and
                    // insertion of a new row.
                    ResolveFirstTime(appProps);
                }

                appProps.TraceApp();
                DateTime endTime = DateTime.Now;
                // Truncated to whole seconds, so a resolve that takes 2.9 seconds is logged as 2.
                Int64 resolveTime = (Int64)(endTime - startTime).TotalSeconds;
                tracer_.Info("Resolve took {0:D} seconds", resolveTime);

                return appProps;
            }
            catch (SOperationAbortedException ex)
            {
                tracer_.Error(ex);
                throw;
            }
            catch (Exception ex)
            {
                tracer_.Error(ex);
                throw new SOperationAbortedException(Errors.ERR_DB_INTERNAL, ex.ToString());
            }
        }

        /// <summary>
        /// Workaround for BUG #8898:  Dropbox was partialy cached since UninstalLocation property is not filled. 
        /// </summary>
        /// <returns>true if de re-resolve is needed</returns>
        static private bool ShouldReResolve_(ApplicationProperties appProps, bool isFirstTime)
        {
            // The case-sensitive substring test means that a full name containing this lowercase
            // executable name is re-resolved on every call, whatever its cached state.
            if (appProps.ExeProp.FullName.Contains("dropbox.exe"))
                return true;

            // Otherwise it applies only to a first-time row whose first installer is
            // OnDemandCachingExe. ResolveAlreadyExistingFile has already put at least one entry in
            // the array, by the fast path or by the fill at its end.
            return isFirstTime && 
                ((InstallerProperties)appProps.InstallerPropArray[0]).InstType == InstallerType.OnDemandCachingExe;
        }
        
        /// <summary>
        /// Gets a specific MSI info from the cache 
        /// </summary>
        /// <param name="applicationName"></param>
        /// <param name="productCode"></param> 
        /// <param name="version"></param> 
        /// <returns>the product that matches the request</returns>
        public Product GetMsiOfInstalledApplication(string applicationName, string productCode, string version)
        {
            WaitForCacheReady();
            DataTable table = appDb_.GetAppMsi(applicationName, productCode, version);

            if (table != null && table.Rows.Count != 0)
            {
                return FillMsiProductFromTableRow(table, table.Rows[0]);   
            }
            return null;
        }

        /// <summary>
        /// This is an iterator, so nothing runs, including the wait for the cache, until the caller
        /// starts enumerating; no match yields an empty sequence.
        /// </summary>
        public IEnumerable<string> GetApplicationFiles(string applicationName)
        {
            WaitForCacheReady();
            DataTable table = appDb_.LookupFilesByProductName(applicationName);
            if (table == null || table.Rows.Count == 0)
                yield break;

            foreach (DataRow row in table.Rows)
            {
                yield return row["FullName"].ToString();
            }
        }

        private void WaitForCacheReady()
        {
            // Order matters: the event is set only by the initialization thread, so waiting
            // without first starting initialization would block for ever.
            InitializeApplicationCache();
            cacheReady_.WaitOne();
        }

        public void InitializeApplicationCache()
        {
            // CompareExchange returns the previous value; 1 means another call already started the
            // thread, and this call returns while that thread may still be running.
            if (Interlocked.CompareExchange(ref initWasInitiated_, 1, 0) == 1)
                return;

            // A thread created this way is a foreground thread, because IsBackground defaults to
            // false.
            Thread initThread_ = new Thread(InitInstallerArray) { Name = "Init MSI table thread" };
            initThread_.Start();
        }

        private void PopulateInstallerArrayWithMSI()
        {
            tracer_.Info("MSI Enumerating products...");

            // The initial pass merges every .exe in each new or changed package's file table
            // through InsertFileTableToDb, so existing rows are updated rather than duplicated. A
            // failure in one package is logged and the loop moves on to the next one.
            foreach (MsiProduct product in ProductUtils.ListProducts<MsiProduct>(tracer_, true))
            {
                try
                {
                    // Read once and passed to every insert, so the file rows and the MSI row of
                    // one package carry the same timestamp.
                    long msiTimeStamp = MsiUtils.GetMsiTimeStamp(product.CachedMSI);

                    MSIDBComparisonResults compareResults = CompareMSIWithDB_(product);
                    if (compareResults == MSIDBComparisonResults.DoNothing)
                    {
                        continue;
                    }

                    /// INSERTING THE MSI's FILE TABLE TO the File Resolver Cache
                    /// BUG #8285, We need initial resolving on first Run only for those executables that actually installed
                    ///     so we parse the file table and only resolve those exe files

                    InsertFileTableToDb(product, msiTimeStamp, null);
                    // For UpdateFilesOnly the stored MSI row and its timestamp stay as they are;
                    // only Update replaces the row, deleting by cached MSI path before inserting.
                    if (compareResults == MSIDBComparisonResults.Update)
                    {
                        appDb_.DeleteMsiByName(product.CachedMSI);
                        appDb_.InsertMsi(product.Name, product.CachedMSI, product.ProductCode, product.ProductVersion, product.ProductPublisher, product.HelpLink, product.URLInfoAbout, msiTimeStamp);
                        FireFirstApplicationExecution_(product);
                    }

                }
                catch (Exception ex)
                {
                    tracer_.Error(ex);
                }
                finally
                {
                    // The continue above still runs this finally, so every listed product is
                    // disposed, whether it was skipped, updated or failed.
                    product.Dispose();
                }
            } // foreach product   
        } // void PopulateInstallerArrayWithMSI()

        /// <summary>
        /// Resolves the executable and its certificate from disk, refreshes the MSI cache so
        /// packages installed since initialization are stored, and then looks the file up again to
        /// decide between updating a row and inserting a new one.
        /// </summary>
        private void ResolveFirstTime(ApplicationProperties appProps)
        {
            appProps.ExeProp.VerifyExe();
            AppResolve(appProps, tracer_);
            RefreshMsiCache();
            ResolutionType resolutionType;
            DataTable table = appDb_.LookupFile(appProps, out resolutionType);

            if (table != null && table.Rows.Count != 0)
            {
                // Installers are taken from the rows only when none were collected yet; the found
                // rows are then updated with the freshly resolved executable and certificate data.
                if (appProps.InstallerPropArray.Count == 0)
                {
                    FillInstallerFromTable(table, appProps);
                }
                appDb_.UpdateFileAfterExeAndCetificateResolveForTheFirstTime(table, appProps, resolutionType);
            }
            else
            {
                // The return value is the number of registry matches. For example, a private
                // directory with two matching registry entries gives 2, so the row is stored as
                // not non-MSI; 0 means only a default placeholder installer was added.
                bool isNonMsiApplication = 0 == PopulateInstallerArrayWithNonMsi(appProps);
                appProps.ResolveTimeStamp = DateTime.Now;
                appDb_.InsertFileResolved(appProps, isNonMsiApplication);
            }
        }

        /// <summary>
        /// Differs from PopulateInstallerArrayWithMSI in the listing flag, and because each changed
        /// package is loaded again through GetProduct by its cached MSI path before its file table
        /// is stored.
        /// </summary>
        private void RefreshMsiCache()
        {
            tracer_.Info("RefreshMsiCache");

            tracer_.Info("MSI Enumerating products...");

            foreach (MsiProduct product in ProductUtils.ListProducts<MsiProduct>(tracer_, false))
            {
                try
                {
                    long msiTimeStamp = MsiUtils.GetMsiTimeStamp(product.CachedMSI);

                    MSIDBComparisonResults compareResults = CompareMSIWithDB_(product);
                    if (compareResults == MSIDBComparisonResults.DoNothing)
                    {
                        continue;
                    }

                    if (compareResults == MSIDBComparisonResults.Update)
                    {
                        // The MSI row is deleted once, before the inner loop, so each product
                        // loaded for that path inserts its own row below.
                        appDb_.DeleteMsiByName(product.CachedMSI);
                    }

                    foreach(MsiProduct prod in ProductUtils.GetProduct<MsiProduct>(tracer_, product.CachedMSI))
                    {
                        try
                        {
                            // GetProduct can yield null entries; they are logged and skipped.
                            if (prod != null)
                            {
                                InsertFileTableToDb(prod, msiTimeStamp, null);
                                if (compareResults == MSIDBComparisonResults.Update)
                                {
                                    appDb_.InsertMsi(prod.Name, prod.CachedMSI, prod.ProductCode, prod.ProductVersion, prod.ProductPublisher, prod.HelpLink, prod.URLInfoAbout, msiTimeStamp);
                                    FireFirstApplicationExecution_(prod);
                                }
                            }
                            else
                            {
                                tracer_.Info("Couldn't find product information for {0}", product.CachedMSI);
                                continue;
                            }
                        }
                        finally
                        {
                            // This runs even when prod is null, after the continue above, and
                            // then has nothing to dispose.
                            if (prod != null)
                                prod.Dispose();
                        }
                    }

                }
                catch (Exception ex)
                {
                    // A failure in one package is logged and the loop moves on to the next listed
                    // product.
                    tracer_.Error(ex);
                }
                finally
                {
                    product.Dispose();
                }
            } // foreach product   
        }

        /// <summary>
        /// Rebuilds the executable, certificate and installer data entirely from the cached rows
        /// without reading the file.
        /// </summary>
        private void FillPropertiesFromTable(DataTable table, ApplicationProperties AppProps)
        {
            FillPropertiesFromTableWithoutInstallerInfo(table, AppProps);
            FillInstallerFromTable(table, AppProps);
        }

        private void FillPropertiesFromTableWithoutInstallerInfo(DataTable table, ApplicationProperties AppProps)
        {
            DataRowCollection rows = table.Rows;
            DataColumnCollection columns = table.Columns;

            AppProps.IsFirstTime = false;
            // Compared against the string True; when set, the in-memory flag is raised and the
            // stored indicator is written back as False.
            if (rows[0][columns.IndexOf("IsFirstTime")].ToString() == true.ToString())
            {
                AppProps.IsFirstTime = true;
                appDb_.UpdateFileReportingIndicator(table, false.ToString());
            }
            // Parsed with the current culture; the callers reach this only after checking that
            // ResolveTimeStamp is not empty.
            AppProps.ResolveTimeStamp = Convert.ToDateTime(rows[0][columns.IndexOf("ResolveTimeStamp")].ToString());
            AppProps.ExeProp.CompanyName = rows[0][columns.IndexOf("CompanyName")].ToString();
            AppProps.ExeProp.FileDescription = rows[0][columns.IndexOf("FileDescription")].ToString();
            AppProps.ExeProp.InternalFileName = rows[0][columns.IndexOf("InternalFileName")].ToString();
            AppProps.ExeProp.OriginalFileName = rows[0][columns.IndexOf("OriginalFileName")].ToString();
            AppProps.ExeProp.ProductVersion = rows[0][columns.IndexOf("ProductVersion")].ToString();
            // Convert2Long yields -1 when the stored size is not a number.
            AppProps.ExeProp.Size = Convert2Long(rows[0][columns.IndexOf("Size")].ToString());
            // A hash that was already computed for this file is kept; the stored hash fills it
            // only when it is empty.
            if (AppProps.ExeProp.ExecutableHash == null || AppProps.ExeProp.ExecutableHash == string.Empty)
            {
                AppProps.ExeProp.ExecutableHash = rows[0][columns.IndexOf("ExecutableHash")].ToString();
            }
            AppProps.CertificProp.IssuedBy = rows[0][columns.IndexOf("IssuedBy")].ToString();
            AppProps.CertificProp.IssuedTo = rows[0][columns.IndexOf("IssuedTo")].ToString();
            // The status is true only when the stored text equals True exactly.
            AppProps.CertificProp.SignatureStatus = rows[0][columns.IndexOf("SignatureStatus")].ToString() == true.ToString();
        } 

        /// <summary>
        /// Adds one installer per row, but all OnDemandCachingExe rows collapse to the first of
        /// them. For example, rows of type Msi, OnDemandCachingExe and OnDemandCachingExe give two
        /// entries.
        /// </summary>
        private void FillInstallerFromTable(DataTable table, ApplicationProperties AppProps)
        {
            bool isCachingExeAdded = false;

            foreach (DataRow row in table.Rows)
            {
                InstallerProperties installerProps = FillInstallerFromTableRow(table, row);
                
                if (installerProps.InstType == InstallerType.OnDemandCachingExe)
                {
                    if (isCachingExeAdded == false)
                    {
                        isCachingExeAdded = true;
                        AppProps.InstallerPropArray.Add(installerProps);
                    }
                }
                else
                {
                    AppProps.InstallerPropArray.Add(installerProps);
                }
            }
        }

        private InstallerProperties FillInstallerFromTableRow(DataTable table, DataRow row)
        {
            DataColumnCollection columns = table.Columns;
            // Parsed below with Enum.Parse, which accepts a member name or a number and throws on
            // an empty or unknown value.
            string installerType = row[columns.IndexOf("InstallerType")].ToString();
            string msiName = row[columns.IndexOf("MsiName")].ToString();
            string productName = row[columns.IndexOf("ProductName")].ToString();
            string productCode = row[columns.IndexOf("ProductCode")].ToString();
            string productVer = row[columns.IndexOf("Version")].ToString();
            string publisher = row[columns.IndexOf("Publisher")].ToString();
            string helpLink = row[columns.IndexOf("HelpLink")].ToString();
            string urlInfoAbout = row[columns.IndexOf("URLInfoAbout")].ToString();

            return new InstallerProperties(msiName, productName, productCode, productVer,
                            publisher, helpLink, urlInfoAbout, (InstallerType)Enum.Parse(typeof(InstallerType), installerType));
        }
        
        /// <summary>
        /// Any exception while reading the row or building the product is logged and turns into a
        /// null result.
        /// </summary>
        private Product FillMsiProductFromTableRow(DataTable table, DataRow row)
        {
            try
            {
                DataColumnCollection columns = table.Columns;
                string msiName = row[columns.IndexOf("MsiName")].ToString();
                string productCode = row[columns.IndexOf("ProductCode")].ToString();
                string productVer = row[columns.IndexOf("Version")].ToString();
                string publisher = row[columns.IndexOf("Publisher")].ToString();
                string helpLink = row[columns.IndexOf("HelpLink")].ToString();
                string urlInfoAbout = row[columns.IndexOf("URLInfoAbout")].ToString();

                MsiProduct msiProduct = new MsiProduct(msiName, productCode, tracer_, true);
                msiProduct.ProductVersion = productVer;
                msiProduct.ProductPublisher = publisher;
                msiProduct.HelpLink = helpLink;
                msiProduct.URLInfoAbout = urlInfoAbout;

                return msiProduct;                
            }
            catch (Exception ex)
            {
                tracer_.Error(ex, "Error in FillMsiProductFromTableRow, ignoring MSI product");
            }
            return null;
        }

        /// <summary>
        /// Chooses between trusting the cached rows and validating them against the file and its
        /// MSI packages, then records the outcome in the database.
        /// </summary>
        private void ResolveAlreadyExistingFile(DataTable table, ApplicationProperties appProps, ResolutionType resolutionType)
        {
            if (table == null || table.Rows.Count == 0)
                return;

            DataColumnCollection columns = table.Columns;
            string rtime = table.Rows[0][columns.IndexOf("ResolveTimeStamp")].ToString();
            // An empty timestamp means the row has no completed resolution, so the fast path is
            // skipped and the file is resolved from disk below.
            if (rtime != string.Empty)
            {
                appProps.ResolveTimeStamp = Convert.ToDateTime(rtime);

                // Fast path: the row was matched by hash and the validation interval since its
                // stored timestamp has not elapsed, so everything is filled from the rows.
                if (resolutionType == ResolutionType.ResolvedByExecutableHash &&
                    !appProps.HasCacheValidationIntervalElapsed(cacheValidationInterval_))
                {
                    tracer_.Info("No need to validate cache");
                    FillPropertiesFromTable(table, appProps);
                    return;
                }
            }

            tracer_.Info("Validating Cache for file");
            // Validation needs the file on disk; a missing file aborts with ERR_FILE_NOT_EXIST.
            if (!File.Exists(appProps.FullName))
            {
                throw new SOperationAbortedException(Errors.ERR_FILE_NOT_EXIST, "File doesn't exist");
            }

            //resolve all Executable'sFlags
            if (resolutionType != ResolutionType.ResolvedByExecutableHash || rtime == string.Empty)
            {
                appProps.ExeProp.VerifyExe();
                AppResolve(appProps, tracer_);
            }
            else
            {
                FillPropertiesFromTableWithoutInstallerInfo(table, appProps);
            }

            // A match other than by hash refreshes the whole MSI cache and looks the file up
            // again. A hash match first checks each MSI named in its rows and refreshes only when
            // none of them is still valid.
            if (resolutionType != ResolutionType.ResolvedByExecutableHash)
            {
                RefreshMsiCache();
                // Looks the file up again after the refresh, because the refresh may have added or
                // changed its rows. When no row is left, the file is resolved anew below.
                table = appDb_.LookupFile(appProps, out resolutionType);
                if (table != null && table.Rows.Count != 0)
                    rtime = table.Rows[0][columns.IndexOf("ResolveTimeStamp")].ToString();
            }
            else
            {
                CacheValidateMSIs(table, appProps);
                if (appProps.InstallerPropArray.Count == 0)
                {
                    RefreshMsiCache();
                    table = appDb_.LookupFile(appProps, out resolutionType);
                    if (table != null && table.Rows.Count != 0)
                        rtime = table.Rows[0][columns.IndexOf("ResolveTimeStamp")].ToString();
                }
            }

            // With no installer collected, they come from the rows that now exist. If there are no
            // rows, they come from the registry or a placeholder, and a new row is inserted.
            if (appProps.InstallerPropArray.Count == 0)
            {
                if (table != null && table.Rows.Count != 0)
                {
                    FillInstallerFromTable(table, appProps);
                    appProps.ResolveTimeStamp = DateTime.Now;
                    appDb_.UpdateFileTimeStamp(table, appProps.ResolveTimeStamp.ToString());
                }
                else
                {
                    tracer_.Info("File no longer in FileTable");
                    PopulateInstallerArrayWithNonMsi(appProps);
                    appProps.ResolveTimeStamp = DateTime.Now;
                    appDb_.InsertFileResolved(appProps, false);
                }
            }
            else
            {
                // Installers came from MSI validation, so only the stored timestamp is updated.
                appProps.ResolveTimeStamp = DateTime.Now;
                appDb_.UpdateFileTimeStamp(table, appProps.ResolveTimeStamp.ToString());
            }

            // A file that the lookup no longer finds (FailedToResolve) was inserted above.
            if (resolutionType == ResolutionType.ResolvedByFileName)
            {
                // A match by name can return several rows. Only those with an empty hash and the
                // same full name take the resolved data; when none qualifies, for example the same
                // name at another path, a new row is inserted.
                bool foundRecord = false;
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    if (table.Rows[i][table.Columns.IndexOf("ExecutableHash")].ToString() == string.Empty &&
                        table.Rows[i][columns.IndexOf("FullName")].ToString() == appProps.FullName)
                    {
                        foundRecord = true;
                        appDb_.UpdateFileAfterExeAndCetificateResolveForTheFirstTime(table, table.Rows[i], appProps, resolutionType);
                    }
                }

                if (!foundRecord)
                {
                    appDb_.InsertFileResolved(appProps, false);
                }
            }
            else if (rtime == string.Empty)
            {
                appDb_.UpdateFileAfterExeAndCetificateResolveForTheFirstTime(table, appProps, resolutionType);
            }
        } 

        /// <summary>
        /// Checks each row's MSI package. A missing package is marked removed and not added, and a
        /// package whose timestamp changed is loaded again. A package with the same timestamp is
        /// reused from its row, while rows with no MsiName (registry or placeholder entries) are
        /// skipped.
        /// </summary>
        private void CacheValidateMSIs(DataTable table, ApplicationProperties appProps)
        {
            tracer_.Info("Validating MSIs");
            DataColumnCollection columns = table.Columns;
            foreach (DataRow row in table.Rows)
            {
                string MsiName = row[columns.IndexOf("MsiName")].ToString();

                if (MsiName == string.Empty)
                {
                    continue;
                }

                if (!File.Exists(MsiName))
                {
                    tracer_.Info("Msi no longer exists: {0}", MsiName);
                    appDb_.MarkMsiAsRemoved(MsiName);
                }
                else
                {
                    // A stored value that is not a number becomes -1 and is then compared with the
                    // package's current timestamp.
                    Int64 cacheMsiTimeStamp = Convert2Long(row[columns.IndexOf("MsiTimeStamp")].ToString());
                    Int64 msiTimeStamp = MsiUtils.GetMsiTimeStamp(MsiName);
                    if (msiTimeStamp != cacheMsiTimeStamp)
                    {
                        tracer_.Info("Msi time same has changed: {0}", MsiName);
                        UpdateSpecificMsiForSpecificFile(appProps, MsiName);
                    }
                    else
                    {

                        tracer_.Info("Msi is valid: {0}", MsiName);
                        appProps.InstallerPropArray.Add(FillInstallerFromTableRow(table, row));
                    }
                }
            }
        }

        /// <summary>
        /// Used when we need a full file table update (i.e. we have a new MSI or one of the file tables has changed).
        /// Will Insert all files that are EXE's to the DB table runtimeFileResolveCacheTable
        /// </summary>
        /// <param name="product"></param> 
        /// <param name="msiTimeStamp"></param> 
        /// <param name="appProps"></param>
        /// <returns>
        /// true if the file table of multiple files and the file we are resolving 
        /// part of this file table, regardless if it's the same version
        /// </returns>
        private bool InsertFileTableToDb(MsiProduct product, long msiTimeStamp, ApplicationProperties appProps)
        {
            Dictionary<string, FileRecord> hashFileRecords = product.FileTable;
            bool againstFileTable = false;

            /// Parse all .exe files that go under the msi 
            /// for each file create a file table
            /// lookup in the DB to make sure this file wasn't deleted
            /// if it is not found in DB insert new
            /// if found it should be updated
            /// if there are multiple files with the same name the other file should be inserted as a new entry

            foreach (KeyValuePair<string, FileRecord> recordPair in hashFileRecords)
            {
                try
                {
                    FileRecord record = recordPair.Value;
                    string exeName = record.LongName();
                    FileInfo file = new FileInfo(exeName);

                    // Both sides are lowercased, so names ending in .EXE or .Exe are included as
                    // well.
                    if (file.Extension.ToLowerInvariant() == ".exe".ToLowerInvariant())
                    {
                        string virtualSourcePath = product.FindFilePath(record, exeName);
                        // UpdateHash returns an empty string when the file at the virtual path is
                        // absent, which moves the match to a lookup by name.
                        string executableHash = UpdateHash(virtualSourcePath);

                        if (appProps != null)
                        {
                            // The file being resolved belongs to this table when its hash equals
                            // this entry's hash, or when its full path contains the virtual path,
                            // compared case-insensitively.
                            if (executableHash == appProps.ExeProp.ExecutableHash || appProps.FullName.ToLowerInvariant().Contains(virtualSourcePath.ToLowerInvariant()))
                            {
                                againstFileTable = true;
                            }
                        }

                        DataTable existingFile = null;
                        ResolutionType resolutionType = ResolutionType.ResolvedByFileName;

                        // It should first try to find the hash
                        // Then if the hash is empty (can be becaue is hashed with full filepath)
                        // Then it should try just the file name
                        if (executableHash != string.Empty)
                        {
                            existingFile = appDb_.LookupFileByExecutableHash(executableHash);
                        }

                        if (existingFile == null || existingFile.Rows.Count == 0)
                        {
                            existingFile = appDb_.LookupFileByFileName(virtualSourcePath, true);
                        }
                        else
                        {
                            resolutionType = ResolutionType.ResolvedByExecutableHash;
                        }

                        // There are three outcomes: no row, so insert; a hash match, so update
                        // that row; a name match, so update the rows without a hash or else
                        // insert.
                        if (existingFile == null || existingFile.Rows.Count == 0)
                        {
                            // The file was not found in the DB
                            // it should insert it to DB (Insert all files not found in the DB)
                            appDb_.InsertFileWithMsi(virtualSourcePath, executableHash, product.Name, product.CachedMSI,
                                product.ProductCode, product.ProductVersion,
                                product.ProductPublisher, product.HelpLink, product.URLInfoAbout, msiTimeStamp);
                        }
                        else if (resolutionType == ResolutionType.ResolvedByExecutableHash)
                        {
                            // The file with the same characteristicts was found in the DB
                            // It should update the msi reference and timestamp
                            appDb_.UpdateFileWithMsi(existingFile, executableHash, product.Name, product.CachedMSI,
                                product.ProductCode, product.ProductVersion,
                                product.ProductPublisher, product.HelpLink, product.URLInfoAbout, msiTimeStamp);
                        }
                        else
                        {
                            // try find a particular file with the exact same virtual path
                            // and update it if found. If not found insert a new entry

                            bool foundRecord = false;
                            // Every row with an empty hash is updated, not only the first one.
                            for (int i = 0; i < existingFile.Rows.Count; i++)
                            {
                                if (existingFile.Rows[i][existingFile.Columns.IndexOf("ExecutableHash")].ToString() == string.Empty)
                                {
                                    foundRecord = true;
                                    appDb_.UpdateFileWithMsi(existingFile, existingFile.Rows[i], 
                                                                executableHash, product.Name, product.CachedMSI,
                                                                        product.ProductCode, product.ProductVersion,
                                                                        product.ProductPublisher, product.HelpLink, 
                                                                        product.URLInfoAbout, msiTimeStamp);
                                }
                            }

                            if (!foundRecord)
                            {
                                appDb_.InsertFileWithMsi(virtualSourcePath, executableHash, product.Name, product.CachedMSI,
                                product.ProductCode, product.ProductVersion,
                                product.ProductPublisher, product.HelpLink, product.URLInfoAbout, msiTimeStamp);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    tracer_.Error(ex);
                    throw new SOperationAbortedException(Errors.ERR_DB_INTERNAL, ex.ToString());
                }
            }

            return againstFileTable;
        }

        /// <summary>
        /// Calculates the Executable hash 
        /// </summary>
        /// <param name="filePath"> the current file name</param>
        /// <returns>the hash, or an empty string if it could not be calculated</returns>
        public string UpdateHash(string filePath)
        {
            string hashString = string.Empty;

            try
            {
                if (filePath != null && filePath != string.Empty && File.Exists(filePath))
                {
                    hashString = MsiUtils.GetHash(filePath);
                }
                else
                {
                    tracer_.Warning("No executable hashes are calculated for {0} file.", filePath);
                }
            }
            catch (Exception ex)
            {
                tracer_.Warning("Ignore exception {0} at prefetch hash calculation", ex.ToString());
            }

            return hashString;
        }

        /// <summary>
        /// Looks up stored registry products by the directory's full path and adds one
        /// ExeFromRegistry installer per row; returns the row count, or 0 when none match.
        /// </summary>
        private int PopulateInstallerArrayWithCachedRegistry(ApplicationProperties appProps, DirectoryInfo directoryNameToTest)
        {
            DataTable table = appDb_.LookupRegistryLocation(directoryNameToTest.FullName);
            if (table == null || table.Rows.Count == 0)
            {
                tracer_.Info("No cached registry data was found in the DB for the following location {0}", directoryNameToTest.FullName);
                return 0;
            }

            foreach (DataRow row in table.Rows)
            {
                string productName = row[table.Columns.IndexOf("ProductName")].ToString();
                string publisher = row[table.Columns.IndexOf("Publisher")].ToString();
                tracer_.Info("*** Registry full match ***, Display Name {0}, Publisher {1}", productName, publisher);
                InstallerProperties installerProperties = new InstallerProperties(productName, publisher, InstallerType.ExeFromRegistry);
                appProps.InstallerPropArray.Add(installerProperties);
            }
            return table.Rows.Count;
        }

        /// <summary>
        /// The directory is lowercased before the test. Registry products are consulted only for
        /// paths that IsPathPrivate accepts, first from the stored cache and then from the live
        /// registry. When nothing is found, a default InstallerProperties is added, so the array is
        /// never left empty.
        /// </summary>
        private int PopulateInstallerArrayWithNonMsi(ApplicationProperties appProps)
        {
            //try registry
            int count = 0;

            DirectoryInfo directoryNameToTest = new DirectoryInfo(Path.GetDirectoryName(appProps.FullName).ToLowerInvariant());
            if (ProductUtils.IsPathPrivate(directoryNameToTest.FullName, tracer_))
            {
                count = PopulateInstallerArrayWithCachedRegistry(appProps, directoryNameToTest);
                if (count <= 0)
                {
                    count = PopulateInstallerArrayWithRegistry(appProps);
                }
            }
            else
            {
                tracer_.Warning("The tested application {0} is located in general location {1} -> ignoring registry applications", appProps.FullName, directoryNameToTest);
            }


            if (count <= 0)
            {
                InstallerProperties installerProperties = new InstallerProperties();
                appProps.InstallerPropArray.Add(installerProperties);
                tracer_.Info("Installer info not found for {0}", appProps.FullName);
            }
            else
            {
                tracer_.Debug("Installer info from Add Remove Program Registry");
            }

            return count;
        }

        /// <summary>
        /// Stores each registry product that is not yet cached; the event fires only when the
        /// insert call returns true.
        /// </summary>
        private void FillRegistryCache()
        {
            foreach (RegProduct regProduct in ProductUtils.ListProducts<RegProduct>(tracer_, false))
            {
                if (appDb_.InsertRegistryIfDoesntExist(regProduct.InstallLocation, regProduct.UninstallLocation, regProduct.Name,
                    regProduct.ProductPublisher))
                {
                    FireFirstApplicationExecution_(regProduct);
                }
            }
        }

        /// <summary>
        /// A live registry lookup for the file. Each product is stored when new, firing the event,
        /// and added as an ExeFromRegistry installer; the count of products enumerated is returned,
        /// or 0 for a null list.
        /// </summary>
        private int PopulateInstallerArrayWithRegistry(ApplicationProperties appProps)
        {
            IEnumerable<RegProduct> productList = ProductUtils.GetProduct<RegProduct>(tracer_, appProps.FullName);
            if (productList == null)
                return 0;

            int i = 0;
            foreach(Product product in productList)
            {
                i++;
                if (appDb_.InsertRegistryIfDoesntExist(product.InstallLocation, ((RegProduct)product).UninstallLocation, product.Name,
                product.ProductPublisher))
                {
                    FireFirstApplicationExecution_((RegProduct)product);
                }
                
               
                InstallerProperties installerProperties = new InstallerProperties(product.Name, product.ProductPublisher, InstallerType.ExeFromRegistry);
                appProps.InstallerPropArray.Add(installerProperties);
            }
            return i;
        }

        /// <summary>
        /// Will Insert all files that are EXE's to the DB table runtimeFileResolveCacheTable
        /// </summary>
        /// <param name="appProps"></param>
        /// <param name="MsiName"></param>
        private void UpdateSpecificMsiForSpecificFile(ApplicationProperties appProps, string MsiName)
        {
           

            /// lets update the file table by the new file table in a specific MSI
            foreach(MsiProduct product in ProductUtils.GetProduct<MsiProduct>(tracer_, MsiName))
            {
                try
                {
                    // A null product ends the whole update; there is nothing to dispose.
                    if (product == null)
                    {
                        return;
                    }

                    long msiTimeStamp = MsiUtils.GetMsiTimeStamp(product.CachedMSI);
                    
                    if (InsertFileTableToDb(product, msiTimeStamp, appProps))
                    {
                        appProps.InstallerPropArray.Add(new InstallerProperties(product.CachedMSI, product.Name,
                        product.ProductCode, product.ProductVersion,
                        product.ProductPublisher, product.HelpLink, product.URLInfoAbout, InstallerType.Msi));

                    }
                    else
                    {
                        tracer_.Info("The new MSI of {0} doesn't contain the file {1} that the previous version does", product.Name, appProps.FullName);
                    }
                }
                finally
                {
                    if (product != null)
                        product.Dispose();
                }
            }  // foreach 
        }


        /// <summary>
        /// Exception order matters: FileNotFoundException derives from IOException, so it must be
        /// caught first to map to ERR_FILE_NOT_EXIST instead of ERR_ACCESS_DENIED. Any other type
        /// maps to ERR_APPLICATION_RESOLVER.
        /// </summary>
        private void AppResolve(ApplicationProperties properties, Tracer tracerIn)
        {
            try
            {
                ExeResolve(properties.ExeProp);

                properties.CertificProp.CertResolve(tracerIn);

                // A disk resolution always marks the result as first-time and stamps it with the
                // current time.
                properties.IsFirstTime = true;

                properties.ResolveTimeStamp = DateTime.Now;
            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (FileNotFoundException ex)
            {
                tracer_.Error(ex);
                throw new SOperationAbortedException(Errors.ERR_FILE_NOT_EXIST, "File doesn't exist" + ex);
            }
            // Backward compatiblility to 5.1
            catch (IOException ex)
            {
                tracer_.Error(ex);
                throw new SOperationAbortedException(Errors.ERR_ACCESS_DENIED, ex.ToString());
            }
            catch (Exception ex)
            {
                tracer_.Error(ex);
                throw new SOperationAbortedException(Errors.ERR_APPLICATION_RESOLVER, ex.ToString());
            }
        }

        /// <summary>
        /// Fills size, hash (only when empty) and version-info fields, turning null version strings
        /// into empty ones. Exceptions reach AppResolve already wrapped with ERR_DB_INTERNAL, so
        /// its file and IO branches see only errors raised by CertResolve.
        /// </summary>
        ExeProperties ExeResolve(ExeProperties properties)
        {
            try
            {
                // BUG #7248, Backward compatiblility to 5.1
                if (!File.Exists(properties.FullName))
                {
                    throw new SOperationAbortedException(Errors.ERR_FILE_NOT_EXIST, "File doesn't exist");
                }

                //get file size
                FileInfo fileinfo = new FileInfo(properties.FullName);
                properties.Size = fileinfo.Length;
                if (properties.ExecutableHash == null || properties.ExecutableHash == string.Empty)
                {
                    properties.ExecutableHash = MsiUtils.GetHash(properties.FullName);
                }
                FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(properties.FullName);
                properties.CompanyName = myFileVersionInfo.CompanyName == null ? "" : myFileVersionInfo.CompanyName;
                properties.ProductVersion = myFileVersionInfo.ProductVersion == null ? "" : myFileVersionInfo.ProductVersion;
                properties.FileDescription = myFileVersionInfo.FileDescription == null ? "" : myFileVersionInfo.FileDescription;
                properties.InternalFileName = myFileVersionInfo.InternalName == null ? "" : myFileVersionInfo.InternalName;
                properties.OriginalFileName = myFileVersionInfo.OriginalFilename == null ? "" : myFileVersionInfo.OriginalFilename;

            }
            catch (SOperationAbortedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new SOperationAbortedException(Errors.ERR_DB_INTERNAL, ex.ToString());
            }
            return properties;
        }

        private void InitInstallerArray()
        {
            try
            {
                // Only the first call should initialize the DB
                if (appDb_ == null)
                {
                    // Created on the initialization thread; lookups use it only after cacheReady_
                    // is set.
                    appDb_ = new ApplicationDB(tracer_, dbFactory_);
                    Tracer.Info("Are tables empty {0}", appDb_.AreTablesEmptyInDb());
                }

                // The MSI pass runs before the registry pass; each stores products and fires the
                // event for new ones.
                PopulateInstallerArrayWithMSI();
                FillRegistryCache();
            }
            finally
            {
                // The event is set once the MSI and registry passes end, also when one of them
                // throws, so no caller of WaitForCacheReady blocks for ever; the error still
                // leaves the thread.
                cacheReady_.Set();
            }

            // Runs after the event is set, so waiting callers are already released; it is skipped
            // when the passes above throw.
            GC.Collect(); GC.Collect();
            GC.WaitForPendingFinalizers();
        }


        /// <summary>
        /// Any parse failure, such as text like 12a, an overflowing number or null, is logged and
        /// gives -1.
        /// </summary>
        private long Convert2Long(string Str1)
        {
            try
            {
                Int64 Long1 = Int64.Parse(Str1);
                return Long1;

            }
            catch (FormatException ex)
            {
                tracer_.Error(ex);
            }
            catch (Exception ex)
            {
                tracer_.Error(ex);
            }

            return -1;
        }

        /// <summary>
        /// For example, a stored value of 100 gives Update for a package timestamp of 120,
        /// UpdateFilesOnly for 90 and DoNothing for 100; no stored row gives Update. Stored text
        /// that cannot be parsed gives -1, so any larger timestamp means Update.
        /// </summary>
        private MSIDBComparisonResults CompareMSIWithDB_(MsiProduct product)
        {
            Int64 cacheMsiTimeStamp = int.MaxValue;
            Int64 msiTimeStamp = MsiUtils.GetMsiTimeStamp(product.CachedMSI);

            /// Checks agains msi table if the given MSI already exists
            DataTable table = appDb_.LookupMsi(product.CachedMSI);

            if (table != null && table.Rows.Count != 0)
            {
                cacheMsiTimeStamp = Convert2Long(table.Rows[0][table.Columns.IndexOf("MsiTimeStamp")].ToString());
                if (msiTimeStamp > cacheMsiTimeStamp)
                {
                    return MSIDBComparisonResults.Update;
                }
                else if (msiTimeStamp < cacheMsiTimeStamp)
                {
                    return MSIDBComparisonResults.UpdateFilesOnly;
                }
                else
                {
                    return MSIDBComparisonResults.DoNothing;
                }
            }
            else
            {
                return MSIDBComparisonResults.Update;
            }
        }

        private void FireFirstApplicationExecution_(Product product)
        {
            // Handlers run synchronously, and nothing happens when no handler is attached.
            if (FirstApplicationExecution != null)
                FirstApplicationExecution(product);
        }


        /// <summary>
        /// Gets or Sets the ApplicationResolver CacheValidationInterval 
        /// </summary>
        public int CacheValidationInterval
        {
            get
            {
                return cacheValidationInterval_;
            }
            set
            {
                cacheValidationInterval_ = value;
            }
        }

        /// <summary>
        /// Replacing the tracer also changes the logging of the initialization thread, which reads
        /// this field.
        /// </summary>
        public Tracer Tracer
        {
            get
            {
                return tracer_;
            }
            set
            {
                tracer_ = value;
            }
        }

        /// <summary>
        /// Does not wait for the cache, so it does nothing while the initialization thread has not
        /// yet created appDb_.
        /// </summary>
        public void ResetReportingIndicator()
        {
            tracer_.Info("ResetReportingIndicator");
            if (null != appDb_)
                appDb_.UpdateFileReportingIndicator();
        }
    }
}
