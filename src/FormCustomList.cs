/*
 * Shows a filtered list of customers read from the local database and opens dialogs to add, edit,
 * upload photos for, confirm the position of, or start a visit for the selected customer. The
 * combo box index and the search text together choose the rows. Any change to either, and any
 * successful refresh, calls ShowCustoms, which rebuilds the list and stores each CustomInfo in its
 * item's Tag. GetCurrentCustom reads that Tag back for every menu action. The refresh button
 * starts CustomMgr's refresh, and the form listens for OnRefreshed from construction until it
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Database = GPSTracer.Database;

namespace GPSTracer
{
    public partial class FormCustomList : Form
    {
        private System.ComponentModel.IContainer components = null;

        public FormCustomList()
        {
            InitializeComponent();

            // Removed again in FormCustomList_Closing. The handler never touches controls
            // directly; it posts its work through BeginInvoke.
            CustomMgr.Instance.OnRefreshed += new EventHandler(NotifyCustomResult);
        }

        private void FormCustomList_Load(object sender, EventArgs e)
        {
            // Loads the list before any filter is chosen. Setting SelectedIndex to 0 on the next
            // line raises comboBox1_SelectedIndexChanged, which reloads the list with that index.
            ShowCustoms(0);

            comboBox1.SelectedIndex = 0;

            // Calling the handler with nothing selected disables every selection-dependent menu
            // item at start-up.
            listViewCustoms_SelectedIndexChanged(null, null);

            menuItemCustomModify.Enabled = false;
        }

        private void FormCustomList_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CustomMgr.Instance.OnRefreshed -= new EventHandler(NotifyCustomResult);
        }

        private void menuItemCustomNew_Click(object sender, EventArgs e)
        {
            FormCustomNew fcn = new FormCustomNew();
            fcn.ShowDialog();
        }

        private void menuItemPicUpload_Click(object sender, EventArgs e)
        {
            // Every customer action does nothing when no row is selected, because GetCurrentCustom
            // then returns null.
            WebService.CustomInfo ci = GetCurrentCustom();
            if (ci != null)
            {
                FormPicUpload fpu = new FormPicUpload();
                fpu.Custom = ci;
                fpu.ShowDialog();
            }
        }

        private void menuItemVisitDetail_Click(object sender, EventArgs e)
        {
            WebService.CustomInfo ci = GetCurrentCustom();
            if (ci != null)
            {
                // The visit is looked up in the local database by customer Id. No dialog opens if
                // none is found.
                WebService.VisitInfo vi = Database.Instance.GetVisit(ci.Id);
                if (vi != null)
                {
                    FormVisitDetail fvd = new FormVisitDetail();
                    fvd.Visit = vi;
                    fvd.ShowDialog();
                }
            }
        }

        private void menuItemCustomPosition_Click(object sender, EventArgs e)
        {
            WebService.CustomInfo ci = GetCurrentCustom();
            if (ci != null)
            {
                FormCustomPosition fcp = new FormCustomPosition();
                fcp.Custom = ci;
                fcp.ShowDialog();
            }
        }

        private void menuItemVisitNew_Click(object sender, EventArgs e)
        {
            WebService.CustomInfo ci = GetCurrentCustom();
            if (ci != null)
            {
                FormVisitNew fvn = new FormVisitNew();
                fvn.Custom = ci;
                fvn.ShowDialog();
            }
        }

        private WebService.CustomInfo GetCurrentCustom()
        {
            WebService.CustomInfo ci = null;
            // Only the first selected row is used. The `as` cast yields null if the Tag holds no
            // CustomInfo.
            if (listViewCustoms.SelectedIndices.Count > 0)
            {
                ci = listViewCustoms.Items[listViewCustoms.SelectedIndices[0]].Tag as WebService.CustomInfo;
            }
            return ci;
        }

        private void listViewCustoms_ItemActivate(object sender, EventArgs e)
        {
            // Activating a row opens the same edit dialog as the "修改客户" menu item.
            ModifyCustom();
        }

        private void ModifyCustom()
        {
            WebService.CustomInfo ci = GetCurrentCustom();
            if (ci != null)
            {
                FormCustomNew fcn = new FormCustomNew();
                // FormCustomNew serves for editing when given an existing customer, and for adding
                // when Custom is left unset.
                fcn.Custom = ci;
                fcn.ShowDialog();
            }
        }        

        private void listViewCustoms_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listViewCustoms.SelectedIndices.Count > 0)
            {
                menuItemPicUpload.Enabled = true;
                // A new visit is allowed only under the fourth filter entry ("无回访客户"); under the
                // other filters this item stays disabled even with a row selected.
                menuItemVisitNew.Enabled = comboBox1.SelectedIndex == 3;
                menuItemVisitDetail.Enabled = true;
                menuItemCustomModify.Enabled = true;
                menuItemCustomPosition.Enabled = true;
            }
            else
            {
                menuItemPicUpload.Enabled = false;
                menuItemVisitNew.Enabled = false;
                menuItemVisitDetail.Enabled = false;
                menuItemCustomModify.Enabled = false;
                menuItemCustomPosition.Enabled = false;
            }
        }
	
        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            // Stays disabled until NotifyCustomResult runs, so a second refresh cannot be started
            // while one is pending.
            buttonRefresh.Enabled = false;
            CustomMgr.Instance.Refresh();
        }

        private void NotifyCustomResult(object sender, EventArgs e)
        {
            this.BeginInvoke(new MethodInvoker(delegate()
            {
                buttonRefresh.Enabled = true;
                // A null sender is treated as a failed refresh and shows a network error.
                // Otherwise the list reloads using the current filter.
                if(sender != null)
                {
                    ShowCustoms(comboBox1.SelectedIndex);
                }
                else
                {
                    MessageBox.Show("发生异常，请检查网络！", "客户刷新", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                }
            }));
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            int iType = comboBox1.SelectedIndex;
            // SelectedIndex is -1 when no entry is chosen, and no reload happens then.
            if (iType >= 0)
            {
                ShowCustoms(iType);
            }
        }

        private void ShowCustoms(int iType)
        {
            // Single quotes in the search text are doubled so they stay inside the literal. For
            // example, "O'Neil" becomes RealName like '%O''Neil%', and an empty box gives '%%',
            // which matches every name.
            List<WebService.CustomInfo> customlist = Database.Instance.GetCustoms(iType, "RealName like '%" + txtSearch.Text.Trim().Replace("'", "''") + "%'");
            // Clearing first prevents rows from being duplicated when the list is rebuilt.
            listViewCustoms.Items.Clear();

            foreach(WebService.CustomInfo ci in customlist)
            {
                ListViewItem lvi = new ListViewItem(ci.RealName);
                lvi.Tag = ci;
                ListViewItem.ListViewSubItem lvsi = new ListViewItem.ListViewSubItem();

                // The second column shows Mobile only when it is shorter than 15 characters.
                // Otherwise an empty subitem is still added, so every row keeps two columns.
                if(ci.Mobile.Length < 15)
                {
                    lvsi.Text = ci.Mobile;
                }
                lvi.SubItems.Add(lvsi);

                this.listViewCustoms.Items.Add(lvi);
            }
        }

        private void menuItemCustomModify_Click(object sender, EventArgs e)
        {
            ModifyCustom();
        }

        private void txtSearch_TextChanged(object sender, EventArgs e)
        {
            // The same guard as the combo handler. Typing before a filter is chosen does not
            // reload the list.
            int iType = comboBox1.SelectedIndex;
            if (iType >= 0)
            {
                ShowCustoms(iType); 
            }
        }
    }
}
