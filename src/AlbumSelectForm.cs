/*
 * Shows a site's preview albums in a grid so the user can tick the ones to download, and on
 * confirm appends the ticked albums to Site.SelectedAlbums and closes with DialogResult.OK.
 * ShowAlbums rebuilds every row from Site.PreviewAlbums, filtered by the name box, and tags each
 * row with its PreviewAlbum. It restores ticks from htSelectItems, a table keyed by album Id. The
 * click, select-all and reverse handlers keep that table in step through UpdateSelectInfo, which
 * also rewrites the count label. Clicking a permission cell calls Site.AuthAlbum, then re-queries
 * and rebuilds the grid, while ShowPreview downloads each row's preview image on demand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Obremex.Download.Album;
using Obremex.CommonLib.App;
using Obremex.CommonLib.Net;
using System.Drawing;
using System.IO;
using App = Obremex.CommonLib.App;

namespace Obremex.Download
{
    public partial class AlbumSelectForm : Form
    {
        /// <summary>
        /// The initializer's instance is replaced in the constructor by the caller's Site, whose
        /// PreviewAlbums, SelectedAlbums and query methods the form reads and writes.
        /// </summary>
        Site Site = new Site();
        /// <summary>
        /// Maps album Id to PreviewAlbum for every ticked album; it outlives grid rebuilds, so
        /// filtering or re-querying keeps ticks unless a handler clears it.
        /// </summary>
        Hashtable htSelectItems = new Hashtable();

        public AlbumSelectForm(Site site)
        {
            InitializeComponent();
            this.Site = site;
        }

        private void AlbumSelectForm_Load(object sender, EventArgs e)
        {
            htSelectItems.Clear();
            ShowAlbums();
            // Only the value "1" turns previews on; setting Checked to true also raises
            // cbxShowPreviewImage_CheckedChanged, which calls ShowPreview itself before the
            // explicit call below.
            string s = Global.config.getValue("ShowPreviewImage");
            cbxShowPreviewImage.Checked = s == "1";
            ShowPreview();

            // btnCheckRight works by opening the main page, so it is hidden when the site has
            // none.
            if (String.IsNullOrEmpty(Site.MainPageUrl))
            {
                btnCheckRight.Visible = false;
            }

            // With "1" the dialog returns every preview album at once, ignoring ticks and the name
            // filter, and closes before the user sees it.
            string s_auto_select_all = Global.config.getValue("AUTO_SELECT_ALL");
            if (s_auto_select_all == "1")
            {
                Site.SelectedAlbums.AddRange(Site.PreviewAlbums);
                this.DialogResult = DialogResult.OK;
                Close();
            }

            this.lblTip.Text = string.Format("共 {0} 个相册", Site.PreviewAlbums.Count);
        }

        /// <summary>
        /// 显示相册列表
        /// </summary>
        protected void ShowAlbums()
        {
            // Rows are rebuilt from scratch each call; the filter is a case-sensitive substring
            // test, so "cat" keeps "my cat" but not "Cat", and an empty box keeps all albums.
            dgvAlbum.Rows.Clear();
            foreach (PreviewAlbum album in Site.PreviewAlbums)
            {
                if (String.IsNullOrEmpty(tbxAlbumName.Text))
                {
                    Update2DGV(this.dgvAlbum, album);
                }
                else
                {
                    if (album.Name.Contains(tbxAlbumName.Text))
                    {
                        Update2DGV(this.dgvAlbum, album);
                    }
                }
            }
            // Leaving no row highlighted matters because cbxSelectAll acts on SelectedRows and
            // falls back to all rows only when none are selected.
            dgvAlbum.ClearSelection();
        }

         /// <summary>
        /// 显示相册预览图
        /// </summary>
         protected void ShowPreview()
         {
             // Each row's image is fetched one after another on the calling thread, so the form
             // waits for all downloads before it responds again.
             if (cbxShowPreviewImage.Checked)
             {
                 foreach(DataGridViewRow dr in dgvAlbum.Rows)
                 {
                     PreviewAlbum album = dr.Tag as PreviewAlbum;
                     // A null result leaves the row without an image but still resizes it.
                     byte[] data = Obremex.CommonLib.Net.Download.Instance.getByteDataFromUrl(album.PreviewUrl, "", 20000);
                     if (data != null)
                     {
                         Stream stream = new MemoryStream(data);
                         try
                         {
                             // Image.FromStream needs its stream for the image's lifetime; copying
                             // into a new Bitmap lets the stream be closed, and an
                             // ArgumentException from data that is not an image leaves the cell
                             // empty.
                             Image img = Image.FromStream(stream);
                             dr.Cells[9].Value = new Bitmap(img);
                             img.Dispose();
                         }
                         catch (ArgumentException)
                         {
                         }
                         stream.Close();
                     }
                     // 75 matches RowTemplate.Height and the image column width.
                     dr.Height = 75;
                 }
                 dgvAlbum.Columns[9].Visible = true;
             }
             else
             { 
                 // Hiding the column keeps any images already loaded, so checking again downloads
                 // them anew.
                 dgvAlbum.Columns[9].Visible= false;
             }
         }

        /// <summary>
        /// 把信息插入表格
        /// </summary>
        /// <param name="dgv"></param>
        /// <param name="album"></param>
        protected void Update2DGV(DataGridView dgv, PreviewAlbum album)
        {
            // Cell indexes follow the designer's column order: 0 tick, 1 sequence, 2 class, 3
            // name, 4 photo count, 5 local count, 6 update time, 7 description, 8 permission, 9
            // preview.
            DataGridViewRow row = new DataGridViewRow();
            row.CreateCells(dgv);

            // Restores the tick for albums chosen before a rebuild, such as before the filter
            // changed.
            if (htSelectItems.ContainsKey(album.Id))
            {
                row.Cells[0].Value = true;
            }

            // The sequence is the 1-based position among shown rows, so it changes with the
            // filter; when two rows exist the next one gets 3.
            row.Cells[1].Value = dgv.RowCount + 1;
            row.Cells[2].Value = album.ClassName;
            row.Cells[3].Value = album.Name;
            // A negative PhotoCount is shown as unknown text rather than a number.
            if (album.PhotoCount >= 0)
            {
                row.Cells[4].Value = album.PhotoCount;
            }
            else
            {
                row.Cells[4].Value = "未知";
            }
            row.Cells[5].Value = album.LocalPhotoCount;
            row.Cells[6].Value = album.UpdateTime.HasValue ? album.UpdateTime.Value.ToString(App.Config.DATE_FORMAT) : "";
            row.Cells[7].Value = album.Description;
            // Swapping the button cell for a text cell shows authorized albums as plain text;
            // clicks on column 8 still reach dgvAlbum_CellClick, which skips them by HasRight.
            if (album.HasRight)
            {
                DataGridViewTextBoxCell ctb = new DataGridViewTextBoxCell();
                ctb.Value = "已具备权限";
                row.Cells.RemoveAt(8);
                row.Cells.Insert(8, ctb);
            }
            else
            {
                row.Cells[8].Value = "点击";
            }
            // Every handler reads the album back from the row's Tag.
            row.Tag = album;
            dgv.Rows.Add(row);
        }

        private void btnSelect_Click(object sender, EventArgs e)
        {
            // Only rows currently shown are read, so ticked albums hidden by the name filter are
            // not added.
            foreach (DataGridViewRow dr in dgvAlbum.Rows)
            {
                DataGridViewCheckBoxCell cbx = dr.Cells[0] as DataGridViewCheckBoxCell;
                // A never-ticked cell has a null Value, which counts as unticked.
                if (null != cbx.Value && (bool)cbx.Value)
                {
                    PreviewAlbum album = dr.Tag as PreviewAlbum;
                    Site.SelectedAlbums.Add(album);
                }
            }
            // The count covers the whole list, so entries it held before this click count too.
            if (Site.SelectedAlbums.Count == 0)
            {
                MessageBox.Show("请先选择相册");
                return;
            }

            this.DialogResult = DialogResult.OK;

            Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Answering No keeps the dialog open with its ticks.
            if (MessageBox.Show("确定不下载相册吗？", "", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                this.DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        private void dgvAlbum_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// 更新已选择的信息
        /// </summary>
        /// <param name="selectAlbums"></param>
        /// <param name="unselectAlbums"></param>
        private void UpdateSelectInfo(List<PreviewAlbum> selectAlbums, List<PreviewAlbum> unselectAlbums)
        {
            // The Contains checks make repeated selects or unselects of the same Id harmless.
            foreach (PreviewAlbum album in selectAlbums)
            {
                if (!htSelectItems.Contains(album.Id))
                {
                    htSelectItems.Add(album.Id, album);
                }
            }

            foreach (PreviewAlbum album in unselectAlbums)
            {
                if (htSelectItems.Contains(album.Id))
                {
                    htSelectItems.Remove(album.Id);
                }
            }

            // Totals are recomputed from the whole table, not just this change; albums of 10, -1
            // and 5 photos give 3 albums and 15 photos, since unknown counts add nothing.
            int column_count = 0;
            int photo_count = 0;
            foreach (PreviewAlbum album in htSelectItems.Values)
            {
                column_count++;
                if (album.PhotoCount > 0)
                {
                    photo_count += album.PhotoCount;
                }
            }
            lblTip.Text = string.Format("共 {0} 个相册,{1} 个已选择 {2} 张照片", Site.PreviewAlbums.Count, column_count, photo_count);
        }

        private void dgvAlbum_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks arrive with row index -1 and have no album.
            if (e.RowIndex == -1)
                return;
            // Column 8 is the permission column; clicks anywhere else on a row toggle its tick.
            if (e.ColumnIndex == 8)
            {
                PreviewAlbum album = dgvAlbum.Rows[e.RowIndex].Tag as PreviewAlbum;
                if (!album.HasRight)
                {
                    string msg = "";
                    // On success the albums are re-queried and redrawn so HasRight and counts
                    // refresh; htSelectItems is kept, so ticks survive the rebuild.
                    if (Site.AuthAlbum(album, out msg))
                    {
                        Site.QueryAlbumsBySilent();
                        ShowAlbums();
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(msg))
                        {
                            MessageBox.Show(msg);
                        }
                    }
                }
            }
            else
            {
                // The grid is read-only, so ticks change only here; FormattedValue reads an unset
                // cell as false where Value would be null.
                DataGridViewCheckBoxCell cbx = (DataGridViewCheckBoxCell)dgvAlbum.Rows[e.RowIndex].Cells[0];
                cbx.Value = !(bool)cbx.FormattedValue;
                PreviewAlbum album = dgvAlbum.Rows[e.RowIndex].Tag as PreviewAlbum;
                List<PreviewAlbum> selectItem = new List<PreviewAlbum>();
                List<PreviewAlbum> unselectItem = new List<PreviewAlbum>();
                if ((bool)cbx.Value)
                {
                    selectItem.Add(album);
                }
                else
                {
                    unselectItem.Add(album);
                }

                UpdateSelectInfo(selectItem, unselectItem);
            }
        }

        private void cbxSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            List<PreviewAlbum> selectItem = new List<PreviewAlbum>();
            List<PreviewAlbum> unselectItem = new List<PreviewAlbum>();
            List<DataGridViewRow> listRow = new List<DataGridViewRow>();
            // Highlighted rows take priority; with none highlighted every shown row is set, and
            // rows hidden by the filter are untouched.
            foreach (DataGridViewRow dr in this.dgvAlbum.SelectedRows)
            {
                listRow.Add(dr);
            }
            if (listRow.Count == 0)
            {
                foreach (DataGridViewRow dr in dgvAlbum.Rows)
                {
                    listRow.Add(dr);
                }
            }
            foreach (DataGridViewRow dr in listRow)
            {
                DataGridViewCheckBoxCell cbx = dr.Cells[0] as DataGridViewCheckBoxCell;
                cbx.Value = cbxSelectAll.Checked;

                PreviewAlbum album = dr.Tag as PreviewAlbum;
                if (cbxSelectAll.Checked)
                {
                    selectItem.Add(album);
                }
                else
                {
                    unselectItem.Add(album);
                }
            }
            
            UpdateSelectInfo(selectItem, unselectItem);
        }

        /// <summary>
        /// Every change of this box, on or off, inverts each shown row's tick once.
        /// </summary>
        private void cbxReverse_CheckedChanged(object sender, EventArgs e)
        {
            List<PreviewAlbum> selectItem = new List<PreviewAlbum>();
            List<PreviewAlbum> unselectItem = new List<PreviewAlbum>();
            foreach (DataGridViewRow dr in dgvAlbum.Rows)
            {
                DataGridViewCheckBoxCell cbx = dr.Cells[0] as DataGridViewCheckBoxCell;
                // An unset tick counts as unticked, so it becomes ticked.
                if (null == cbx.Value)
                {
                    cbx.Value = true;
                }
                else
                {
                    if ((bool)cbx.Value)
                    {
                        cbx.Value = false;
                    }
                    else
                    {
                        cbx.Value = true;
                    }
                }

                PreviewAlbum album = dr.Tag as PreviewAlbum;
                if ((bool)cbx.Value)
                {
                    selectItem.Add(album);
                }
                else
                {
                    unselectItem.Add(album);
                }
            }
            UpdateSelectInfo(selectItem, unselectItem);
        }

        private void cbxShowPreviewImage_CheckedChanged(object sender, EventArgs e)
        {
            if (cbxShowPreviewImage.Checked)
            {
                // Past 50 rows the user is warned that each row needs its own download; answering
                // No returns before ShowPreview runs.
                if (dgvAlbum.Rows.Count > 50)
                {
                    string s = string.Format("相册超过50个，预览需要下载{0}次相册预览图片，是否继续？", dgvAlbum.Rows.Count);
                    if (MessageBox.Show(s, "", MessageBoxButtons.YesNo) == DialogResult.No)
                        return;
                }
            }
            ShowPreview();
        }

        /// <summary>
        /// Success clears htSelectItems before re-querying, so the rebuilt grid starts with no
        /// ticks.
        /// </summary>
        private void btnCheckRight_Click(object sender, EventArgs e)
        {
            string msg = "";
            if (Site.OpenMainPage(out msg))
            {
                htSelectItems.Clear();
                Site.QueryAlbumsBySilent();
                ShowAlbums();
            }
            else
            {
                if (!String.IsNullOrEmpty(msg))
                {
                    MessageBox.Show(msg);
                }
            }
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // The filter applies only on this button, Enter in the name box or the clear button;
            // typing alone does not rebuild the grid.
            this.ShowAlbums();
        }

        private void btnClearName_Click(object sender, EventArgs e)
        {
            tbxAlbumName.Text = "";
            this.ShowAlbums();
        }

        private void tbxAlbumName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                ShowAlbums();
            }
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.DataGridView dgvAlbum;
        private System.Windows.Forms.CheckBox cbxSelectAll;
        private System.Windows.Forms.CheckBox cbxReverse;
        private System.Windows.Forms.Label lblTip;
        private System.Windows.Forms.CheckBox cbxShowPreviewImage;
        private System.Windows.Forms.Button btnCheckRight;
        private Label label1;
        private TextBox tbxAlbumName;
        private Button btnSearch;
        private Button btnClearName;
        /// <summary>
        /// The columns are added in the order Column2, 6, 7, 5, 3, 10, 8, 9, 1, 4, so Column2 is
        /// cell 0, the button column Column1 is cell 8 and the image column Column4 is cell 9, as
        /// the handlers assume.
        /// </summary>
        private DataGridViewCheckBoxColumn Column2;
        private DataGridViewTextBoxColumn Column6;
        private DataGridViewTextBoxColumn Column7;
        private DataGridViewTextBoxColumn Column5;
        private DataGridViewTextBoxColumn Column3;
        private DataGridViewTextBoxColumn Column10;
        private DataGridViewTextBoxColumn Column8;
        private DataGridViewTextBoxColumn Column9;
        private DataGridViewButtonColumn Column1;
        private DataGridViewImageColumn Column4;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Managed components are disposed only on an explicit Dispose, not from a finalizer.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle SelectStyle = new DataGridViewCellStyle();
            this.btnSelect = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.dgvAlbum = new System.Windows.Forms.DataGridView();
            Column2 = new DataGridViewCheckBoxColumn();
            Column6 = new DataGridViewTextBoxColumn();
            Column7 = new DataGridViewTextBoxColumn();
            Column5 = new DataGridViewTextBoxColumn();
            Column3 = new DataGridViewTextBoxColumn();
            Column10 = new DataGridViewTextBoxColumn();
            Column8 = new DataGridViewTextBoxColumn();
            Column9 = new DataGridViewTextBoxColumn();
            Column1 = new DataGridViewButtonColumn();
            Column4 = new DataGridViewImageColumn();
            this.cbxSelectAll = new System.Windows.Forms.CheckBox();
            this.cbxReverse = new System.Windows.Forms.CheckBox();
            this.lblTip = new System.Windows.Forms.Label();
            this.cbxShowPreviewImage = new System.Windows.Forms.CheckBox();
            this.btnCheckRight = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.tbxAlbumName = new System.Windows.Forms.TextBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnClearName = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvAlbum)).BeginInit();
            this.SuspendLayout();
            // 
            // btnSelect
            // 
            this.btnSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSelect.Location = new System.Drawing.Point(840, 450);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(75, 23);
            this.btnSelect.TabIndex = 1;
            this.btnSelect.Text = "确定";
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.Location = new System.Drawing.Point(921, 450);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "取消";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // dgvAlbum
            // 
            this.dgvAlbum.AllowUserToAddRows = false;
            this.dgvAlbum.AllowUserToDeleteRows = false;
            this.dgvAlbum.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvAlbum.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvAlbum.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column2,
            this.Column6,
            this.Column7,
            this.Column5,
            this.Column3,
            this.Column10,
            this.Column8,
            this.Column9,
            this.Column1,
            this.Column4});
            SelectStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            SelectStyle.BackColor = System.Drawing.SystemColors.Window;
            SelectStyle.Font = new Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            SelectStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            SelectStyle.SelectionBackColor = System.Drawing.Color.FromArgb(192, 255, 192);
            SelectStyle.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            SelectStyle.WrapMode = DataGridViewTriState.False;
            this.dgvAlbum.DefaultCellStyle = SelectStyle;
            this.dgvAlbum.Location = new System.Drawing.Point(13, 30);
            this.dgvAlbum.Name = "dgvAlbum";
            this.dgvAlbum.ReadOnly = true;
            this.dgvAlbum.RowHeadersVisible = false;
            this.dgvAlbum.RowTemplate.Height = 75;
            this.dgvAlbum.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvAlbum.Size = new System.Drawing.Size(983, 414);
            this.dgvAlbum.TabIndex = 2;
            this.dgvAlbum.CellClick += new DataGridViewCellEventHandler(this.dgvAlbum_CellClick);
            this.dgvAlbum.CellContentClick += new DataGridViewCellEventHandler(this.dgvAlbum_CellContentClick);
            // 
            // Column2
            // 
            this.Column2.FalseValue = "false";
            this.Column2.HeaderText = "选择";
            this.Column2.IndeterminateValue = "null";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.TrueValue = "true";
            this.Column2.Width = 45;
            // 
            // Column6
            // 
            this.Column6.HeaderText = "序号";
            this.Column6.Name = "Column6";
            this.Column6.ReadOnly = true;
            this.Column6.Width = 60;
            // 
            // Column7
            // 
            this.Column7.HeaderText = "类别";
            this.Column7.Name = "Column7";
            this.Column7.ReadOnly = true;
            // 
            // Column5
            // 
            this.Column5.HeaderText = "名称";
            this.Column5.Name = "Column5";
            this.Column5.ReadOnly = true;
            this.Column5.Width = 250;
            // 
            // Column3
            // 
            this.Column3.HeaderText = "照片数量";
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            this.Column3.Width = 70;
            // 
            // Column10
            // 
            this.Column10.HeaderText = "已下载";
            this.Column10.Name = "Column10";
            this.Column10.ReadOnly = true;
            this.Column10.Width = 70;
            // 
            // Column8
            // 
            this.Column8.HeaderText = "更新日期";
            this.Column8.Name = "Column8";
            this.Column8.ReadOnly = true;
            // 
            // Column9
            // 
            this.Column9.HeaderText = "描述";
            this.Column9.Name = "Column9";
            this.Column9.ReadOnly = true;
            // 
            // Column1
            // 
            this.Column1.HeaderText = "访问权限";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.Resizable = DataGridViewTriState.True;
            this.Column1.SortMode = DataGridViewColumnSortMode.Automatic;
            this.Column1.Width = 80;
            // 
            // Column4
            // 
            this.Column4.HeaderText = "预览图";
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            this.Column4.Visible = false;
            this.Column4.Width = 75;
            // 
            // cbxSelectAll
            // 
            this.cbxSelectAll.AutoSize = true;
            this.cbxSelectAll.Location = new System.Drawing.Point(13, 8);
            this.cbxSelectAll.Name = "cbxSelectAll";
            this.cbxSelectAll.Size = new System.Drawing.Size(48, 16);
            this.cbxSelectAll.TabIndex = 3;
            this.cbxSelectAll.Text = "全选";
            this.cbxSelectAll.UseVisualStyleBackColor = true;
            this.cbxSelectAll.CheckedChanged += new System.EventHandler(this.cbxSelectAll_CheckedChanged);
            // 
            // cbxReverse
            // 
            this.cbxReverse.AutoSize = true;
            this.cbxReverse.Location = new System.Drawing.Point(67, 8);
            this.cbxReverse.Name = "cbxReverse";
            this.cbxReverse.Size = new System.Drawing.Size(48, 16);
            this.cbxReverse.TabIndex = 3;
            this.cbxReverse.Text = "反选";
            this.cbxReverse.UseVisualStyleBackColor = true;
            this.cbxReverse.CheckedChanged += new System.EventHandler(this.cbxReverse_CheckedChanged);
            // 
            // lblTip
            // 
            this.lblTip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTip.AutoSize = true;
            this.lblTip.Location = new System.Drawing.Point(12, 455);
            this.lblTip.Name = "lblTip";
            this.lblTip.Size = new System.Drawing.Size(53, 12);
            this.lblTip.TabIndex = 4;
            this.lblTip.Text = "常规信息";
            // 
            // cbxShowPreviewImage
            // 
            this.cbxShowPreviewImage.AutoSize = true;
            this.cbxShowPreviewImage.Location = new System.Drawing.Point(857, 8);
            this.cbxShowPreviewImage.Name = "cbxShowPreviewImage";
            this.cbxShowPreviewImage.Size = new System.Drawing.Size(84, 16);
            this.cbxShowPreviewImage.TabIndex = 5;
            this.cbxShowPreviewImage.Text = "显示预览图";
            this.cbxShowPreviewImage.UseVisualStyleBackColor = true;
            this.cbxShowPreviewImage.CheckedChanged += new System.EventHandler(this.cbxShowPreviewImage_CheckedChanged);
            // 
            // btnCheckRight
            // 
            this.btnCheckRight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCheckRight.Location = new System.Drawing.Point(712, 450);
            this.btnCheckRight.Name = "btnCheckRight";
            this.btnCheckRight.Size = new System.Drawing.Size(125, 23);
            this.btnCheckRight.TabIndex = 1;
            this.btnCheckRight.Text = "检查相册访问权限";
            this.btnCheckRight.UseVisualStyleBackColor = true;
            this.btnCheckRight.Click += new System.EventHandler(this.btnCheckRight_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(125, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 6;
            this.label1.Text = "相册名称：";
            // 
            // tbxAlbumName
            // 
            this.tbxAlbumName.Location = new System.Drawing.Point(188, 5);
            this.tbxAlbumName.Name = "tbxAlbumName";
            this.tbxAlbumName.Size = new System.Drawing.Size(75, 21);
            this.tbxAlbumName.TabIndex = 7;
            this.tbxAlbumName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbxAlbumName_KeyDown);
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(264, 4);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(45, 23);
            this.btnSearch.TabIndex = 8;
            this.btnSearch.Text = "查找";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // btnClearName
            // 
            this.btnClearName.Location = new System.Drawing.Point(310, 4);
            this.btnClearName.Name = "btnClearName";
            this.btnClearName.Size = new System.Drawing.Size(45, 23);
            this.btnClearName.TabIndex = 8;
            this.btnClearName.Text = "清除";
            this.btnClearName.UseVisualStyleBackColor = true;
            this.btnClearName.Click += new System.EventHandler(this.btnClearName_Click);
            // 
            // AlbumSelectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1008, 480);
            this.Controls.Add(this.btnClearName);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.tbxAlbumName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbxShowPreviewImage);
            this.Controls.Add(this.lblTip);
            this.Controls.Add(this.cbxReverse);
            this.Controls.Add(this.cbxSelectAll);
            this.Controls.Add(this.dgvAlbum);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnCheckRight);
            this.Controls.Add(this.btnSelect);
            this.Name = "AlbumSelectForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "AlbumSelectForm";
            this.Load += new System.EventHandler(this.AlbumSelectForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvAlbum)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #endregion


    }
}
