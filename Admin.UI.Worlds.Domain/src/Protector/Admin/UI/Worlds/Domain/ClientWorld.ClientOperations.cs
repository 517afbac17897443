/*
 * Implements the client-management commands of a partial form class: virtual OU create, rename,
 * delete, move and folder sync, deleting and flushing clients, sending notifications, filling the
 * info panel, choosing grid columns and opening log or event queries from grid links. Most
 * commands ask for confirmation or input, call domainMgr_, then refresh domainTree_ or
 * domainGrid_. Folder sync and flushing run on thread-pool threads after a wait cursor is set.
 * Their results and errors come back through Invoke or BeginInvoke to handlers that show a message
 * and restore the cursor. The column chooser reconciles the saved column configuration with the
 * columns that pluginsMgr_ offers.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Reflection;

using Xceed.Grid;
using Xceed.Grid.Viewers;
using Xceed.SmartUI;
using Qios.DevSuite.Components;

using Caltavex.Utils.Platform.Features;
using Caltavex.Utils.WinOS;
using Caltavex.Utils.Exceptions;
using Caltavex.Utils.Resources;
using Caltavex.UI.Common.Controls;
using Caltavex.UI.Common.Controls.Basic;
using Caltavex.UI.Common.Features;
using Caltavex.UI.Common.Utils;
using Caltavex.UI.Common.Utils.Platform;
using Caltavex.UI.Common.Utils.Platform.Worlds;

using Caltavex.Common.Queries;
using Caltavex.Common.Events;
using Caltavex.Common.Domain;
using DataSourceType = Caltavex.Common.Queries.DataSource.Types;

using Caltavex.Protector.Admin.UI.Controls.Domain;
using Caltavex.Protector.Admin.UI.Controls.Domain.Internals;
using Caltavex.Protector.Admin.UI.Worlds.Controls;
using Caltavex.Utils.DependencyInjection;
using Caltavex.Utils.Services;

namespace Caltavex.Protector.Admin.UI.Worlds.Domain
{
    public partial class ClientWorld : BaseWorld
    {
       private void CreateVirtualOU_()
       {
           // NameInputRetry_ fills newObj through the ref argument; the tree is refreshed only
           // when it reports success and produced an object, so a cancelled input leaves the tree
           // untouched.
           DirectoryObject newObj = null;
           bool res = this.NameInputRetry_(false, ref newObj);
           if (res && newObj != null)
           {
               this.domainTree_.RefreshTree();
           }
       }

       private void RenameVirtualOU_(DirectoryObject obj)
       {
           // The existing object goes in by ref with the first argument true, where
           // CreateVirtualOU_ passes false and a null object.
           bool res = this.NameInputRetry_(true, ref obj);
           if (res)
           {
               this.domainTree_.RefreshTree();
           }
       }

       private void DeleteVirtualOUs_(UInt32[] dnPks)
       {
           // Nothing is deleted and the tree is not refreshed unless the user answers Yes.
           DialogResult res = MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, "ClientWorld_DeleteVirtualOU_text"), LocalizationUtils.GetString(resourceManager_, "ClientWorld_Delete_Confirmation_Title"), MessageBoxButtons.YesNo);

           if (res == DialogResult.Yes)
           {
               this.domainMgr_.DeleteVirtualOUs(dnPks);
               this.domainTree_.RefreshTree();
           }
       }

       private void MoveToVirtualOU_(UInt32[] hostPKeys)
       {
           using (DomainBrowserDialog treeBrowserDlg = new DomainBrowserDialog(this.treeLogic_))
           {
               treeBrowserDlg.Font = this.Font;
               treeBrowserDlg.AllowMultiSelection = false;
               treeBrowserDlg.ShowOnlyNotInDomain = true;

               // dirObj holds the last node picked in the browser; count receives how many hosts
               // the domain manager reports as moved.
               DirectoryObject dirObj = null;
               int count = 0;
               // The loop reopens the browser after each pick that is neither an OU nor a virtual
               // OU. It leaves only on a valid pick, which breaks out, or on a cancel, which
               // returns without any move or grid reload.
               while (true)
               {
                   if (dirObj == null || (dirObj.LevelType != LevelType.Ou && !dirObj.IsVirtualOU))
                   {
                       if (treeBrowserDlg.ShowDialog() != DialogResult.OK)
                           return;
                       dirObj = treeBrowserDlg.SelectedNode;
                       if (dirObj.IsVirtualOU || dirObj.LevelType == LevelType.Ou)
                       {
                           // The returned count is compared with hostPKeys.Length below to report
                           // hosts that were not moved.
                           count = this.domainMgr_.MoveClientsIntoVirtualOU(hostPKeys, dirObj.Id);
                           break;
                       }
                       else
                       {
                           MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, "ClientWorld_MoveToVou_Dlg_Error_Text"), LocalizationUtils.GetString(resourceManager_, "ClientWorld_MoveToVou_Error_Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                       }
                   }
               }
               // With 5 host keys and a returned count of 3, the message is formatted with 2 as
               // the failed number and 5 as the total.
               if (count < hostPKeys.Length)
               {
                   string msg = String.Format(LocalizationUtils.GetString(resourceManager_, "ClientWorld_MoveToVou_Error_Text"), hostPKeys.Length - count, hostPKeys.Length);
                   MessageBox.Show(this, msg, LocalizationUtils.GetString(resourceManager_, "ClientWorld_MoveToVou_Error_Title"), MessageBoxButtons.OK, MessageBoxIcon.Error);
               }
               // The grid is reloaded after any completed move, whether or not all hosts were
               // moved.
               this.domainGrid_.Reload();
           }
       }

       [Feature("SynchronizeVirtualOU")]
       public void SynchronizeVirtualOUs()
       {
           string importedFilesPath;
           using (BrowseForFolderLauncher folderBrowserDlg = new BrowseForFolderLauncher())
           {
               folderBrowserDlg.Description = LocalizationUtils.GetString(resourceManager_,
                                                                          "ClientWorld_SyncOU_FolderBrowserDialog");
               if (folderBrowserDlg.ShowDialog(this) != DialogResult.OK) return;
               // A path on a mapped drive is turned into its UNC form before the local-path check
               // and before it is handed to the worker.
               importedFilesPath = WinEnvUtils.GetUncOfMappedDrivePath(folderBrowserDlg.SelectedPath);
           }
           // For a local folder the user must confirm a warning; answering No stops the sync
           // before any file is counted.
           if (WinEnvUtils.IsLocalPath(importedFilesPath))
           {
               string msg = LocalizationUtils.GetString(resourceManager_, "ClientWorld_SyncOU_LocalFolder_Text",
                                                        importedFilesPath);
               DialogResult result = MessageBoxUtils.ShowYesNoWarning(msg,
                                                                      LocalizationUtils.GetString(resourceManager_,
                                                                                                  "ClientWorld_SyncVirtualOU_Title"));
               if (result == DialogResult.No) return;
           }

           {
               // Only files with the IMPORTED_FILES_EXT extension in the top folder are counted;
               // when there are none, the sync is not started.
               int filesCount =
                   Directory.GetFiles(importedFilesPath,
                                      String.Format("*.{0}", IMPORTED_FILES_EXT))
                       .Length;
               if (filesCount == 0)
               {
                   MessageBoxUtils.ShowError(
                       LocalizationUtils.GetString(resourceManager_, 
                                                    "ClientWorld_SyncOU_NoFiles_Text", importedFilesPath),
                       LocalizationUtils.GetString(resourceManager_,
                                                    "ClientWorld_SyncVirtualOU_Title"));
                   return;
               }
           }
           // The wait cursor is set here, on the UI thread; SynchronizeVirtualOUsFinished_ or
           // OperationAborted_ resets it when the worker ends.
           Cursor = Cursors.WaitCursor;
           ThreadPool.QueueUserWorkItem(this.SynchronizeVirtualOUsImp_, importedFilesPath);
       }

       private void SynchronizeVirtualOUsImp_(object o)
       {
           try
           {
               // The state object is the UNC or local path queued by SynchronizeVirtualOUs.
               string path = o.ToString();
               // The log name joins LOG_FILE_NAME_PREFIX, the current local time formatted with
               // DATE_FORMAT and LOG_FILE_NAME_EXT, so each run gets its own time-stamped name.
               string logFileName = String.Format("{0}_{1}.{2}", LOG_FILE_NAME_PREFIX, DateTime.Now.ToString(DATE_FORMAT), LOG_FILE_NAME_EXT);
               bool foundErrors;
               // This call blocks the worker thread; foundErrors selects which finish message is
               // shown.
               this.domainMgr_.SynchronizeVirtualOUsFromFolder(path, logFileName, out foundErrors);

               // Marshalled to the UI thread, before the finish message is marshalled there too.
               this.Invoke((MethodInvoker)delegate { this.domainTree_.RefreshTree(); });
               this.SynchronizeVirtualOUsFinished_(foundErrors, logFileName);
           }
           catch (Exception ex)
           {
               // The error, as an SOperationAbortedException, is passed to the UI thread so
               // the error box and cursor reset happen there.
               OperationAbortedEventArgs args = new OperationAbortedEventArgs(SOperationAbortedException.FromException(ex));
               // The worker normally runs off the UI thread, so the handler is posted; the direct
               // call covers being already on the UI thread.
               if (this.InvokeRequired)
                   this.BeginInvoke(new OperationAbortedEventHandler(this.OperationAborted_), new object[] { this, args });
               else
                   this.OperationAborted_(this, args);
           }
       }

       private void SynchronizeVirtualOUsFinished_(bool foundErrors, string logFileName)
       {
           // When called from the worker, the method posts itself to the UI thread with the same
           // two arguments and returns at once.
           if (this.InvokeRequired)
               this.BeginInvoke(new SynchronizeVirtualOUsFinishedHandler(this.SynchronizeVirtualOUsFinished_), foundErrors, logFileName);
           else
           {
               // Both messages include the log file name; the found-errors message uses an
               // information icon and the success message uses none.
               if (foundErrors)
               {
                   MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, "ClientWorld_SyncOU_FoundErrors_Text", logFileName), LocalizationUtils.GetString(resourceManager_, "ClientWorld_SyncVirtualOU_Title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
               }
               else
               {
                   MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, "ClientWorld_SyncOU_Success_Text", logFileName), LocalizationUtils.GetString(resourceManager_, "ClientWorld_SyncVirtualOU_Title"), MessageBoxButtons.OK, MessageBoxIcon.None);
               }
               this.Cursor = Cursors.Default;
           }
       } // SynchronizeVirtualOUsFinished_()

       private void DeleteNotInDomainClients_(uint containerId)
       {
           // The same confirmation guards both overloads; this one passes a container id and the
           // other passes host primary keys.
           if (ConfirmDeleteNotInDomain_())
               this.domainMgr_.DeleteNotInDomainClients(containerId);
       } // DeleteNotInDomainClients_( containerId )

       private void DeleteNotInDomainClients_(uint[] hostPKeys)
       {
           if (ConfirmDeleteNotInDomain_())
               this.domainMgr_.DeleteNotInDomainClients(hostPKeys);
       }


       private void FlushActiveClients_(IList names)
       {
           // Both overloads set the wait cursor and hand their list to the same worker, which
           // picks the domain manager call from the runtime type of the state object.
           Cursor = Cursors.WaitCursor;
           ThreadPool.QueueUserWorkItem(this.FlushActiveClientsImp_, names);
       }

       private void FlushActiveClients_(UInt32[] dnPks)
       {
           Cursor = Cursors.WaitCursor;
           ThreadPool.QueueUserWorkItem(this.FlushActiveClientsImp_, dnPks);
       }

       /// <summary>
       /// Runs on a thread-pool thread, yet the confirmation box is shown from here; the wait
       /// cursor is already set before the user answers, and a No answer restores it on the UI
       /// thread before returning.
       /// </summary>
       private void FlushActiveClientsImp_(object o)
       {
           try
           {
               String msg = LocalizationUtils.GetString(resourceManager_,
                                                           "ClientWorld_ConfirmFlushActiveClientsText");
               String title = LocalizationUtils.GetString(resourceManager_,
                                                           "ClientWorld_ConfirmFlushActiveClientsTitle");
               DialogResult result = MessageBoxUtils.ShowQuestion(msg, title, MessageBoxButtons.YesNo);
               if (result != DialogResult.Yes)
               {
                   this.BeginInvoke((MethodInvoker)delegate { this.Cursor = Cursors.Default; });
                   return;
               }

               // Arrays implement IList, so the uint[] test must come first; checked the other way
               // round, distinguished-name keys would be sent to UnserveClientsByHostNames.
               if (o is uint[])
                   this.domainMgr_.UnserveClientsByDN((uint[])o);
               else
               {
                   // A state object that is neither uint[] nor IList calls neither method, yet
                   // ActiveClientsFlushed_ still shows the done message.
                   IList names = o as IList;
                   if (names != null)
                       this.domainMgr_.UnserveClientsByHostNames(names);
               }
               ActiveClientsFlushed_();
           }
           catch (SOperationAbortedException ex)
           {
               // Only SOperationAbortedException is caught here; it is passed to OperationAborted_
               // on the UI thread to show the error and reset the cursor.
               OperationAbortedEventArgs args = new OperationAbortedEventArgs(ex);
               if (this.InvokeRequired)
                   this.BeginInvoke(new OperationAbortedEventHandler(this.OperationAborted_), new object[] { this, args });
               else
                   this.OperationAborted_(this, args);
           }

       } //FlushActiveClientsImp()

       private void ActiveClientsFlushed_()
       {
           // The worker calls this off the UI thread, so the method posts itself and the message
           // and cursor reset run on the UI thread.
           if (this.InvokeRequired)
               this.BeginInvoke(new MethodInvoker(this.ActiveClientsFlushed_));
           else
           {
               MessageBox.Show(this, LocalizationUtils.GetString(resourceManager_, "ClientWorld_FlushActiveClients_text"), LocalizationUtils.GetString(resourceManager_, "ClientWorld_FlushActiveClients_title"), MessageBoxButtons.OK, MessageBoxIcon.Information);
               Cursor = Cursors.Default;
           }
       }

       private string ClientsCellsFormatter_(int columnIndex, object columnValue)
       {
           try
           {
               // A null column value throws NullReferenceException here, which the catch turns
               // into an empty cell after tracing the column index.
               string val = columnValue.ToString();
               return val; 
           }
           catch (Exception ex)
           {
               this.tracer_.Error(ex, "Could not get column value, using string.Empty for column" + columnIndex.ToString());
               return string.Empty;
           }
       }

       private void NotifyClients_(UInt32[] dnPks, ClientNotifications message)
       {
           // A null array skips this check and is passed on as is; NotifyAllComputers_ relies on
           // that to send a null key list.
           if (dnPks != null && dnPks.Length == 0)
           {
               MessageBox.Show(LocalizationUtils.GetString(resourceManager_, "ClientWorld_domainTree_SearchDialog_EmptyList_FirstLine"));
               return;
           }
           try
           {
               domainMgr_.NotifyClients(message, dnPks);
               this.ShowClientTasks();
           }
           catch (Exception ex)
           {
               // The exact type is compared, so subclasses of SOperationAbortedException fall
               // through to the message box; the missing-import-handler error is rethrown with its
               // stack intact for callers to handle.
               if (ex.GetType() == typeof(SOperationAbortedException) && ((SOperationAbortedException)ex).Error == Errors.ImportHandlerIsMissingError)
                   throw;

               MessageBox.Show(" Notification failed- try later. " + ex.Message);
           }
       }

       /// <summary>
       /// Unlike the key overload, this one has no null check, so hostNames must not be null.
       /// </summary>
       private void NotifyClients_(string[] hostNames, ClientNotifications message)
       {
           if (hostNames.Length == 0)
           {
               MessageBox.Show(LocalizationUtils.GetString(resourceManager_, "ClientWorld_domainTree_SearchDialog_EmptyList_FirstLine"));
               return;
           }
           try
           {
               domainMgr_.NotifyClients(message, hostNames);
               this.ShowClientTasks();
           }
           catch (Exception ex)
           {
               if (ex.GetType() == typeof(SOperationAbortedException) && ((SOperationAbortedException)ex).Error == Errors.ImportHandlerIsMissingError)
                   throw;

               MessageBox.Show(" Notification failed- try later. " + ex.Message);
           }
       }

       private void NotifyClients_(SearchDialog dlg, ClientNotifications message)
       {

           // Canceling the search dialog sends nothing; each branch below may reopen this same
           // dialog when the user's choice turns out empty or unknown.
           if (dlg.ShowDialog(this) == DialogResult.OK)
           {
               switch (dlg.Selection)
               {
                   case DialogSelection.All:
                       NotifyAllComputers_(message); break;

                   case DialogSelection.OrgUnit:
                       NotifyOrganizationalUnit_(dlg, message); break;

                   case DialogSelection.Computers:
                       NotifySelectedComputers_(dlg, message); break;

                   case DialogSelection.Units:
                       // The Units selection sends to all gateways rather than to the selected
                       // computers or OUs.
                       NotifyAllGateways_(message); break;
               }
           }
       }

       private void NotifyAllComputers_(ClientNotifications message)
           {
               // The typed null picks the uint[] overload of NotifyClients_ and bypasses its
               // empty-list check.
               uint[] hostPKeys  = null;
               NotifyClients_(hostPKeys, message);
           }

       private void NotifyOrganizationalUnit_(SearchDialog dlg, ClientNotifications message)
       {
           uint[] dnPKeys = dlg.SelectedOrgUnitPaths;
           // With no OU picked, OK on the information box reopens the search dialog through
           // NotifyClients_(dlg, message), and Cancel ends without notifying.
           if (dnPKeys.Length == 0)
           {
               String emptyListMessage = LocalizationUtils.GetString(resourceManager_, "ClientWorld_domainTree_SearchDialog_EmptyList_FirstLine") + System.Environment.NewLine + LocalizationUtils.GetString(resourceManager_, "ClientWorld_domainTree_SearchDialog_EmptyList_SecondLine");

               DialogResult dresult = MessageBox.Show(this, emptyListMessage, dlg.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
               if (dresult == DialogResult.OK)
               {
                   NotifyClients_(dlg, message);
               }
           }
           else
           {
               NotifyClients_(dnPKeys, message);
           }
       }

       private void NotifySelectedComputers_(SearchDialog dlg, ClientNotifications message)
       {
           try
           {
               // Commas and semicolons both separate names, so "pc1,pc2;pc3" yields three names;
               // validation runs on them before the emptiness check.
               String[] names = dlg.SelectedComputersString.Split(new char[] { ',', ';' });
               domainMgr_.ValidateClients(names);
               if (names.Length == 0)
               {
                   string emptyListMessage = LocalizationUtils.GetString(resourceManager_, "ClientWorld_domainTree_SearchDialog_EmptyList_FirstLine") + Environment.NewLine + LocalizationUtils.GetString(resourceManager_, "ClientWorld_domainTree_SearchDialog_EmptyList_SecondLine");

                   DialogResult dresult = MessageBox.Show(this, emptyListMessage, dlg.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Information);
                   if (dresult == DialogResult.OK)
                   {
                       this.NotifyClients_(dlg, message);
                   }
               }
               else
               {
                   NotifyClients_(names, message);
               }
           }
           catch (SOperationAbortedException opEx)
           {
               // Only the unknown-computer error shows a message and reopens the dialog; other
               // error codes end the method after the catch.
               if (opEx.Error == Errors.UnknownComputerForNotify)
               {
                   string unknownComputersMessage = LocalizationUtils.GetString(resourceManager_, "ClientWorld_computerNotFoundForNotify");
                   string unknownComputersMessageTitle = LocalizationUtils.GetString(resourceManager_, "ClientWorld_computerNotFoundForNotifyTitle");

                   MessageBoxUtils.ShowInformation(unknownComputersMessage, unknownComputersMessageTitle);
                   NotifyClients_(dlg, message);
               }
           }
       }
        private static string GetColumnsConfig_()
        {
            // The default column layout is an embedded resource named after this class's
            // namespace; if no such resource exists, the null stream makes the StreamReader
            // constructor throw ArgumentNullException.
            using (Stream stream = typeof(ClientWorld).Assembly.GetManifestResourceStream(typeof(ClientWorld).Namespace + ".ClientsColumnsConfig.xml"))

            using (StreamReader readerX = new StreamReader(stream))
                return readerX.ReadToEnd();
        }

        private void UpdateInfoPanel_(DataRow row)
        {
            // Each tab page must hold an ItemPropsDualGrid as its first control, or the cast
            // throws.
            foreach (QTabPage page in (IEnumerable)this.clientInfoTabCtrl_.Controls)
            {
                Caltavex.Protector.Admin.UI.Controls.Domain.ItemPropsDualGrid grids = (Caltavex.Protector.Admin.UI.Controls.Domain.ItemPropsDualGrid)page.Controls[0];
                // Update calls the delegate for each grid in the pair; the grid's Tag string is
                // the key pluginsMgr_ uses to add that grid's items from the row.
                grids.Update(delegate(Caltavex.UI.Common.Controls.Basic.ItemPropertiesGrid grid)
                {
                    string key = grid.Tag as string;
                    this.pluginsMgr_.AddItems(row, key, grid);
                });
                // Pages with a button order above zero get a visible button only when at least one
                // of their two grids has items.
                if (page.ButtonOrder > 0)
                {
                    page.ButtonVisible = !grids.LeftGrid.IsEmpty || !grids.RightGrid.IsEmpty;
                }
            }
            // The status text appears only while the right-hand general grid is empty and is
            // cleared otherwise.
            generalInfoGrids_.RightGrid.StatusText = generalInfoGrids_.RightGrid.IsEmpty ? LocalizationUtils.GetString(resourceManager_, "ClientWorld_DLPClientNotInstalled") : null;
            domainGrid_.Focus();
            domainGrid_.Select();
            // keeps the cell viewer status localized after reorder
            domainGrid_.Grid.Columns["SuspensionStatus"].CellViewerManager = localizedSuspensionStatusViewer_;
        }

        private void InitDomainComponents_(DomainTreeLogic treeLogic)
        {
            try
            {
                // Any exception in these steps is caught and ignored, so the assignments after the
                // failing step are not made.
                domainTree_.Initialize(treeLogic, false);
                domainTree_.SearchByNameTitle = LocalizationUtils.GetString(resourceManager_, "ClientWorld_domainTree_SearchByNameTitle");
                domainGrid_.DomainManager = domainMgr_;
                otpForm_.DomainMgr = domainMgr_;
            }
            catch (Exception)
            {
            } 
        }

        private void ShowOTPForm_(string hostName)
        {
            // A null host name leaves HostName as the form already holds it; Reset runs after the
            // modal dialog closes, so the reused form starts from its reset state next time.
            if (hostName != null) otpForm_.HostName = hostName;
            otpForm_.ShowDialog(this);
            otpForm_.Reset();
        }

        private void OperationAborted_(object sender, OperationAbortedEventArgs e)
        {
            // The exception is traced before anything else, so it is logged even when it is
            // rethrown.
            tracer_.Error(e.Exception);
            // This error is rethrown, so neither the error box nor the cursor reset below happens
            // for it.
            if (e.Exception.Error == Errors.ImportHandlerIsMissingError)
                throw e.Exception;

            string errorText;

            errorText = LocalizationUtils.GetErrorText(resourceManager_, e.Exception, e.Exception.Message);

            string errorTitle   = LocalizationUtils.GetErrorTitle(resourceManager_, 
                                                                    e.Exception,
                                                                    e.Exception.Message);
            
            MessageBoxUtils.ShowError(this, errorText, errorTitle);

            // The cursor is reset only if it is still the wait cursor, so a cursor set for another
            // reason is left alone.
            if (Cursors.WaitCursor == this.Cursor)
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void RefreshWorld_()
        {
            domainTree_.RefreshTree();
            domainGrid_.Reload();
        }
        
        private bool NoSelectedRow_()
        {
            // The count test comes first so the first row is never read from an empty selection.
            return (0 == this.domainGrid_.SelectedRows.Count ||
                          null == this.domainGrid_.SelectedRows[0]);
        }
        
        private DataRow GetSelectedRow_()
        {
            // The caller must check NoSelectedRow_ first; with no selection, indexing the first
            // row fails.
            return (DataRow)this.domainGrid_.SelectedRows[0];
        }

        private string GetSelectedServedHostName_()
        {
            string hostName = null;
            // Hosts of every hardware type and agent status are taken, and only the first is used;
            // null is returned when none are selected.
            string[] hosts = this.domainGrid_.GetSelectedHosts(HardwareTypes.All,
                                                               DomainGrid.AgentCombinedStatuses.All);
            if (hosts.Length > 0) hostName = hosts[0];
            return hostName;
        }

        private void configureViewToolItem_Click_(object sender, SmartItemClickEventArgs e)
        {
            IList<string> newDefaultColumnsToBeSaved;
            IDictionary<string, string> fieldsAvailable;
            IDictionary<string, string> fieldsDisplayed;
            // The three lists are filled from the current columnsConfig_ and the plugin columns;
            // see prepareFieldChooserFormLists_ for how each column is sorted.
            prepareFieldChooserFormLists_(this.columnsConfig_, out fieldsAvailable, out fieldsDisplayed, out newDefaultColumnsToBeSaved);

            FieldChooserForm fieldChooser =
                new FieldChooserForm(new FieldChooserForm.RestoreDefaultHandlerDelegate(this.restoreDefaultHandler_),
                                     LocalizationUtils.GetString(resourceManager_, "ClientWorld_FieldsChooserForm_Description"),
                                     LocalizationUtils.GetString(resourceManager_, "ClientWorld_FieldsChooserForm_Name"));
            fieldChooser.AvailableFields = fieldsAvailable;
            fieldChooser.DisplayedFields = fieldsDisplayed;
            if (fieldChooser.ShowDialog() == DialogResult.OK)
            {
                // The array holds the chosen columns followed by the saved columns that no plugin
                // offers, so those are kept rather than dropped.
                ColumnConfig[] columns = new ColumnConfig[fieldChooser.DisplayedFields.Count + newDefaultColumnsToBeSaved.Count];
                int i = 0;
                foreach (KeyValuePair<string, string> item in fieldChooser.DisplayedFields)
                {
                    // Positions follow order: chosen A and B with leftover X give A at 0, B at 1
                    // and X at 2.
                    columns[i] = new ColumnConfig(item.Key, i);
                    i++;
                }
                
                foreach (var item in newDefaultColumnsToBeSaved) // backward compatability with out of sync column configuration.
                {
                    columns[i] = new ColumnConfig(item, i);
                    i++;
                }

                // The new layout is stored under the clientsWorld key, applied to the grid, and
                // the grid is reloaded to show it.
                columnsConfig_.SetColumns("clientsWorld", columns);
                domainGrid_.ColumnsConfig(columnsConfig_);
                domainGrid_.Reload();
                
            }
        }
        
        private void prepareFieldChooserFormLists_(ColumnsConfig columnsConfig, out IDictionary<string, string> availableColumns, 
                                                    out IDictionary<string, string> displayedColumns, out IList<string> defaultColumnsToSave)
        {
            ColumnConfig[] currentDisplayedCols = columnsConfig.GetColumns();
            string displayName;
            // Starts from every column the plugins offer; columns found in the configuration are
            // moved out of this dictionary below.
            availableColumns = pluginsMgr_.GetMainGridColumns();

            displayedColumns = new Dictionary<string, string>();
            defaultColumnsToSave = new List<string>();

            // With plugin columns A, B, C and a saved layout B, Z, the result is available {A, C},
            // displayed {B} and to-save [Z]. A column listed twice goes to the to-save list on its
            // second pass, because it was already removed from the available columns.
            foreach (ColumnConfig colConfig in currentDisplayedCols)
            {
                if (availableColumns.TryGetValue(colConfig.ColumnName, out displayName))
                {
                    availableColumns.Remove(colConfig.ColumnName);
                    displayedColumns.Add(colConfig.ColumnName, displayName);
                }
                else
                {
                    defaultColumnsToSave.Add(colConfig.ColumnName); // missing columns - due to version upgrade - will be saved on OK.
                }
            }
        }
        
        private void restoreDefaultHandler_(ref IDictionary<string, string> displayedFields, ref IDictionary<string, string> availableFields)
        {
            IList<string> unused;
            // The default layout comes from the embedded XML rather than from the saved
            // configuration; the list of columns no plugin offers is discarded here.
            ColumnsConfig columnsConfig = new ColumnsConfig("TmpFileName", "clientsWorld", GetColumnsConfig_());
            prepareFieldChooserFormLists_(columnsConfig, out availableFields, out displayedFields, out unused);
        }

        private static void GridLinkClicked_(object value)
        {
            // The value must be a LinkValues or the cast throws; LastLogConnectionTime links open
            // client logs, and every other link type opens tampering events.
            LinkValues linkValues = (LinkValues)value;

            if (linkValues.LinkType == ClientWorld.LinkTypes.LastLogConnectionTime)
                ShowLastLogs_(linkValues);
            else
                ShowLastTamperingLogs_(linkValues);
        }

        private static void ShowLastLogs_(LinkValues values)
        {
            Query query = Query.CreateOffline(DataSourceType.ClientLogs);
            query.Name = LocalizationUtils.GetString(resourceManager_, "ClientWorld_LastLogsQueryName");
            // The query window runs from 90 days before the link's time up to that time.
            SetTimeFilter_(query.Body, values.Time - new TimeSpan(90, 0, 0, 0), values.Time);

            RunQueryForMachine_(values.ClientName, DataSourceType.ClientLogs, query);
        }

        private static void ShowLastTamperingLogs_(LinkValues values)
        {
            Query query = Query.CreateOffline(DataSourceType.Events);
            query.Name = LocalizationUtils.GetString(resourceManager_, "ClientWorld_LastTamperingLogsQueryName");
            SetTimeFilter_(query.Body, values.Time - new TimeSpan(90, 0, 0, 0), values.Time);
            // The event-type filter is limited to the driver tampering event, on top of the same
            // 90-day window.
            SetEventTypeFilter_(query.Body, new long[] { (long)InspectorEvents.DriverClientTamperingDetected });

            RunQueryForMachine_(values.ClientName, DataSourceType.Events, query);

        }

        private static void RunQueryForMachine_(string computerName, DataSourceType type, Query query)
        {
            // The tree control exists only to build a filter state: it is set to an exact-match
            // client filter on the computer name, its state is captured, and the control is
            // disposed after the event world is asked to open the query.
            using (ExtendedDomainTreeControl tree = new ExtendedDomainTreeControl())
            {
                IServiceRegistry registry = DIUtils.GetComponent<IServiceRegistry>("commonServiceRegistry");
                // The tree logic is looked up from the common service registry, because this
                // static method has no access to the form's treeLogic_.
                DomainTreeLogic treeLogic = registry.GetService<DomainTreeLogic>("DomainTreeLogic");
                tree.Initialize(treeLogic, true);
                tree.BackColor = ControlUtils.CommonBackgroundColor;

                tree.ActiveSearchType = ExtendedDomainTreeControl.SearchType.Filter;
                tree.ExactMatch = true;
                tree.AvailableFilters = DirectoryObject.ObjectType.Client;
                tree.SelectedFilter = DirectoryObject.ObjectType.Client;
                tree.FilterByNameText = computerName;
                
                ExtendedDomainTreeControl.ExtendedDomainTreeState state = tree.GetState();
            
                EventWorldFeaturesInvoker invoker  = new EventWorldFeaturesInvoker();
                invoker.OpenEventQueryWithTree(type, query, state);
            }

        }

        private static void SetTimeFilter_(Query.QueryBody body, DateTime fromDate, DateTime toDate)
        {
            // The query body must already contain a TimeFilter keyed by the LogTime property name,
            // or the cast fails.
            TimeFilter filter = (TimeFilter)body[InspectorEventsProperties.LogTime.ToString()];
            filter.Enabled = true;
            // Between with the range-to section turned on makes both ends of the range apply.
            filter.Modifier = TimeFilter.Modifiers.Between;
            filter.RangeFromTime = fromDate;
            filter.RangeToTime = toDate;
            filter.UseRangeToSection = true;
        }

        private static void SetEventTypeFilter_(Query.QueryBody body, long[] eventScopes)
        {
            EnumerationFilter filter = (EnumerationFilter)body[InspectorEventsProperties.EventType.ToString()];
            filter.Enabled = true;
            // The same array serves as both the included set and the values, so the filter covers
            // exactly the given event types.
            filter.Include = eventScopes;
            filter.Values = eventScopes;
        }
    }
}
