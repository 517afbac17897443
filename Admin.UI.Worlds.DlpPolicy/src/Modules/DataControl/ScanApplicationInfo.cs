/*
 * Imports a CSV scan of executables that the user picks into the policy store in bulk. Init must
 * supply a policy manager before the button is clicked, because the click handler ends by passing
 * the reshaped table to it. The handler parses the file and groups rows by a hash of their product
 * value in ApplicationStuff. It renames and drops columns, then adds one summary row for each
 * named product that has several executables. Finally it sends the table and closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Caltavex.Common.Policy;
using Caltavex.Common.Policy.Inspector;

namespace Caltavex.Protector.Admin.UI.Worlds.DlpPolicy.Modules.DataControl
{
    public partial class ScanApplicationInfo : Form
    {
        private IPolicyManager _policyMgr;

        public ScanApplicationInfo()
        {
            InitializeComponent();
        }
        
        public void Init(IPolicyManager pm)
        {
            _policyMgr = pm;
        }

        /// <summary>
        /// Per-product accumulator: keeps the id, product name and publisher from the first row
        /// seen, plus the SHA1 value of every row with that product. Only the executable count is
        /// read afterwards.
        /// </summary>
        public class ApplicationStuff
        {
            private IList<string> _executables;
            string _appName;
            string _appId;
            string _vendor;

            public ApplicationStuff( string id, string name, string vendor, string executable)
            {
                _appName = name;
                _appId = id;
                _vendor = vendor;
                _executables = new List<string>();
                _executables.Add(executable);
            }

            public void AddExe(string id)
            {
                _executables.Add(id);
            }

            public int ExeCount()
            {
                return _executables.Count;
            }

            public string Name { get { return _appName; } }
            public string Id { get { return _appId; } }
            public string Vendor { get { return _vendor; } }
        }
 
        private void  button1_Click(object sender, EventArgs e)
        {
            OpenFileDialog fd = new OpenFileDialog();
            
            if (fd.ShowDialog() == DialogResult.OK)
            {
                System.IO.StreamReader file = new System.IO.StreamReader(fd.FileName);
                DataTable csv;
                Dictionary<string, ApplicationStuff> groupByVendors = new Dictionary<string, ApplicationStuff>();
                try
                {
                csv = CsvParser.Parse(file,true);

                // The added columns come after the parsed ones in column order.
                csv.Columns.Add("type");
                csv.Columns.Add("groupid");
                csv.Columns.Add("applicationid");

                foreach (DataRow row in csv.Rows)
                {
                    // Keeps only the file name without its extension; for example,
                    // C:\Tools\app.exe becomes app.
                    row["Path"] = Path.GetFileNameWithoutExtension(row["Path"].ToString());
                    row["groupid"] = 1073741848ul;

                    // The application id is the hash code of the product cell value, so rows with
                    // equal product values share one id. DataTable column lookup falls back to
                    // ignoring case, so "product" finds the Product column.
                    string appId = row["product"].GetHashCode().ToString();
                    row["applicationid"] = appId;
                    
                   // Rows whose product is "n/a" get type A and the others get E; the second pass
                   // below can still change E to A.
                   if (row["product"].ToString() == "n/a")
                    {
                        row["type"] = "A"; // all exes of product vendor                    
                    }
                    else
                    {
                        row["type"] = "E";
                    }
                    if (groupByVendors.ContainsKey(appId))
                    {
                        groupByVendors[appId].AddExe(row["SHA1"].ToString());
                    }
                    else
                    {
                        groupByVendors.Add(appId, new ApplicationStuff(appId, row["product"].ToString(), row["Publisher"].ToString(), row["SHA1"].ToString()));
                    }


                }

                //Rename column to our column names
                csv.Columns["Path"].ColumnName = "name";
                // Renames only change the header names; each cell value stays the same.
                csv.Columns["Verified"].ColumnName = "signed";
                csv.Columns["Publisher"].ColumnName = "vendor";
                csv.Columns["Description"].ColumnName = "description";
                csv.Columns["Product"].ColumnName = "product";
                csv.Columns["Version"].ColumnName = "version";
                csv.Columns["File version"].ColumnName = "fileversion";
                csv.Columns["SHA1"].ColumnName = "id";

                //Remove unnecessary columns
                csv.Columns.Remove(csv.Columns["Date"]);
                csv.Columns.Remove(csv.Columns["MD5"]);
                csv.Columns.Remove(csv.Columns["SHA256"]);
                // "signed" is the renamed Verified column, so the verification data is dropped
                // along with the date and hash columns.
                csv.Columns.Remove(csv.Columns["signed"]);

                }
                catch (Exception ex)
                {
                    // Any parse error or column error, such as an expected header that is missing,
                    // shows the message and stops the import before anything is sent. The finally
                    // block still closes the reader.
                    MessageBox.Show(ex.Message);
                    return;
                }
                finally
                {
                    file.Close();
                }
                // vendorId collects the products that get a summary row; productId collects the
                // products seen only once.
                List<string> vendorId = new List<string>();
                List<string> productId = new List<string>();
                foreach (ApplicationStuff app in groupByVendors.Values)
                {
                    // For example, three rows with product Editor give an ExeCount of 3 and add
                    // one type A summary row in the fixed group. A product seen once goes to
                    // productId instead, and an "n/a" product seen several times goes to neither
                    // list.
                    if (app.ExeCount() > 1)
                    {
                        if (app.Name != "n/a")
                        {
                            csv.Rows.Add(app.Name, app.Vendor, "N/A", app.Name, "1.0", "1.0", app.Id, "A", 1073741848ul.ToString(), null);
                            vendorId.Add(app.Id);
                        }
                    }
                    else
                    {
                        productId.Add(app.Id);
                    }
                }
                // Rows of single-executable products become type A. The application id is kept
                // only for products that got a summary row and is cleared on every other row, so
                // "n/a" rows end with type A and no application id.
                foreach (DataRow row in csv.Rows)
                {
                    if (productId.Contains(row["applicationid"].ToString()))
                    {
                        row["type"] = "A";
                    }

                    if (!vendorId.Contains(row["applicationid"].ToString()))
                    {
                        row["applicationid"] = null;
                    }

                }
                // The form closes once the table is sent. If the file dialog is cancelled, nothing
                // is sent and the form stays open.
                _policyMgr.AddBulkApplicationInfo(csv);
               

                Close();
            }
        }

        private void linkLabel1_LinkClicked(Object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Starts a process for the text stored in the label's Tag, which the shell opens with
            // its default handler.
            Process.Start(linkLabel1.Tag.ToString());
        }
    }
}
