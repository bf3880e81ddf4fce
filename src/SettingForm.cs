/*
 * Loads settings from the shared Global.config into a tabbed dialog and writes them back when the
 * user saves. SettingForm_Load reads each value, substitutes a fixed default when one is empty,
 * binds two preset lists to the format combo boxes and copies the stored patterns into the
 * editable text boxes. The all-download checkbox and the preview-image handler push values into
 * the config as soon as a box changes. Apply writes eighteen other values and calls save(true),
 * and only btnSave_Click calls Apply. Closing through btnClose skips Apply, but anything the
 * CheckedChanged handlers already set stays in Global.config.
 */
using Obremex.CommonLib.App;
using Obremex.CommonLib.Model;
using System;
using System.Windows.Forms;

namespace Obremex.Download
{
    public partial class SettingForm : Form
    {
        /// <summary>
        /// InitializeComponent builds the controls and wires the Load and change handlers; no
        /// config value is read until Load fires.
        /// </summary>
        public SettingForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Copies every control except the all-download and preview-image checkboxes into
        /// Global.config, then returns the result of save(true), which btnSave_Click treats as
        /// success or failure. Text box contents are stored as typed, with no parsing, so
        /// non-numeric text in a count box reaches the config unchanged.
        /// </summary>
        private bool Apply()
        {
            // The track bar value is stored as its decimal string, e.g. a value of 4 is written as
            // "4"; SettingForm_Load turns its stored thread count back into a number with
            // int.Parse.
            Global.config.setValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(0), trackBarGather.Value.ToString(), false);
            Global.config.setValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(38), tbxSpiderAlbumMaxCount.Text, false);
            Global.config.setValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(80), tbxLimitDownloadPictureCount.Text, false);
            Global.config.setValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(134), tbxLimitPauseTime.Text, false);
            Global.config.setValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(166), tbxFilterFileSize.Text, false);
            Global.config.setValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(198), tbxFilterPixelWidth.Text, false);
            Global.config.setValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(234), tbxFilterPixelHeight.Text, false);
            // Each checkbox setting stores one of two fixed strings chosen by Checked rather than
            // a bool. SettingForm_Load restores a checkbox by comparing the stored text with a
            // fixed string.
            Global.config.setValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(272), cbxFixExtName.Checked ? global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(302) : global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(296), false);
            Global.config.setValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(308), cbxFixedDelete.Checked ? global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(340) : global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(334), false);
            // Both pattern boxes are written here even when empty; the empty-pattern checks in
            // btnSave_Click run only after Apply returns.
            Global.config.setValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(346), tbxAlbumFormat.Text, false);
            Global.config.setValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(372), tbxFilenameFormat.Text, false);
            Global.config.setValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(404), cbxFillZero.Checked ? global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(442) : global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(436), false);
            Global.config.setValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(448), cbxExportTxt.Checked ? global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(476) : global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(470), false);
            Global.config.setValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(482), cbxExportDescription.Checked ? global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(526) : global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(520), false);
            Global.config.setValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(532), cbxOnlyExportUrl.Checked ? global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(568) : global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(562), false);
            Global.config.setValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(574), cbxShowFailReason.Checked ? global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(612) : global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(606), false);
            Global.config.setValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(618), cbxFinishPlayMedia.Checked ? global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(646) : global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(640), false);
            Global.config.setValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(652), cbxFinishAutoShutDown.Checked ? global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(686) : global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(680), false);

            // The boolean from save is the whole result; false makes btnSave_Click show a message
            // and keep the dialog open.
            return Global.config.save(true);
        }

        /// <summary>
        /// Runs three steps in order: save, check the album pattern, check the filename pattern.
        /// DialogResult.OK and Close happen only when all three pass, so a caller using ShowDialog
        /// sees OK only after a successful save with both patterns filled in.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (!Apply())
            {
                MessageBox.Show(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(692));
                return;
            }
            // The pattern checks run after Apply has already written and saved the values; on an
            // empty pattern a message is shown and the form stays open without DialogResult.OK.
            if (string.IsNullOrEmpty(tbxAlbumFormat.Text))
            {
                MessageBox.Show(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(724));
                return;
            }
            if (string.IsNullOrEmpty(tbxFilenameFormat.Text))
            {
                MessageBox.Show(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(750));
                return;
            }
            this.DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Closes without calling Apply, so the text boxes, the track bar and the checkboxes
        /// handled only by Apply are not written. Values already pushed by the CheckedChanged
        /// handlers remain in Global.config. Under ShowDialog the result is Cancel, because
        /// DialogResult is not set here.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 表单加载事件,设置选项值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SettingForm_Load(object sender, EventArgs e)
        {
            // Thread count: an empty value gives 3, and a stored 0 is raised to 1 to match the
            // track bar's Minimum of 1, e.g. "0" gives 1 and "5" gives 5. int.Parse throws on
            // non-numeric text. Setting Value outside Minimum..Maximum also throws, and Maximum is
            // left at the TrackBar default. So "-2", or a number above that range, stops the rest
            // of Load.
            string str = Global.config.getValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(776));
            if (!string.IsNullOrEmpty(str))
            {
                this.trackBarGather.Value = (int.Parse(str) != 0 ? int.Parse(str) : 1);
            }
            else
            {
                this.trackBarGather.Value = 3;
            }

            #region 上限采集设置

            // Empty config values are replaced by fixed default strings before reaching the text
            // boxes; the defaults are only shown, and they are not written back until Apply runs.
            string num = Global.config.getValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(814));

            if (string.IsNullOrEmpty(num))
            {
                num = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(856);
            }
            this.tbxSpiderAlbumMaxCount.Text = num;

            // No default is substituted here; only an exact, case-sensitive match checks the box.
            // If the assignment changes Checked, cbxAllDown_CheckedChanged runs and writes to the
            // config during load.
            string allDown = Global.config.getValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(862));
            this.cbxAllDown.Checked = (allDown == global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(892) ? true : false);

            string num2 = Global.config.getValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(898));
            if (string.IsNullOrEmpty(num2))
            {
                num2 = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(952);
            }
            this.tbxLimitDownloadPictureCount.Text = num2;

            string num3 = Global.config.getValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(958));
            if (string.IsNullOrEmpty(num3))
            {
                num3 = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(990);
            }
            this.tbxLimitPauseTime.Text = num3;

            #endregion
            // The album pattern falls back to a fixed default; the preset list is built fresh on
            // every load, each Dictionary entry pairing a display name with a pattern string.
            string format = Global.config.getValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1000));
            if (string.IsNullOrEmpty(format))
            {
                format = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1026);
            }
            var albumFormats = new System.Collections.Generic.List<Obremex.CommonLib.Model.Dictionary>
            {
                new Obremex.CommonLib.Model.Dictionary
                {
                    Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1066),
                    Value = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1092)
                },
                new Obremex.CommonLib.Model.Dictionary
                {
                    Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1132),
                    Value = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1146)
                },
                new Obremex.CommonLib.Model.Dictionary
                {
                    Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1190),
                    Value = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1204)
                },
                new Obremex.CommonLib.Model.Dictionary
                {
                    Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1246),
                    Value = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1260)
                },
                new Obremex.CommonLib.Model.Dictionary
                {
                    Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1314),
                    Value = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1328)
                },
                new Obremex.CommonLib.Model.Dictionary
                {
                    Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1384),
                    Value = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1404)
                },
                new Obremex.CommonLib.Model.Dictionary
                {
                    Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1484),
                    Value = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1500)
                },
                new Obremex.CommonLib.Model.Dictionary
                {
                    Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1512),
                    Value = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1522)
                }
            };
            // Assigning DataSource can raise SelectedIndexChanged, and
            // cbxAlbumFormat_SelectedIndexChanged then copies the current SelectedValue into
            // tbxAlbumFormat. The assignment to tbxAlbumFormat.Text after the loop overwrites that
            // text, so the binding order does not leave a preset in the box.
            cbxAlbumFormat.DataSource = albumFormats;
            cbxAlbumFormat.ValueMember = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1540);
            cbxAlbumFormat.DisplayMember = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1554);
            bool isAlbumFormatOK = false;
            // A stored pattern that equals a preset's Value selects that preset, using an ordinal,
            // case-sensitive match. Otherwise the fixed fallback value below is selected. A
            // hand-edited pattern therefore leaves the combo on the fallback entry while the text
            // box still shows the hand-edited text.
            foreach (var albumFormat in albumFormats)
            {
                if (albumFormat.Value == format)
                {
                    cbxAlbumFormat.SelectedValue = format;
                    isAlbumFormatOK = true;
                    break;
                }
            }
            if (!isAlbumFormatOK)
            {
                cbxAlbumFormat.SelectedValue = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1566);
            }
            // Set after the last SelectedValue change. Each change runs the selection handler and
            // replaces the box text with the preset, so this line puts back the stored pattern,
            // including one that matches no preset.
            tbxAlbumFormat.Text = format;

            string formatFileName = Global.config.getValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1584));
            if (string.IsNullOrEmpty(formatFileName))
            {
                formatFileName = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1616);
            }
            var filenameFormats = new System.Collections.Generic.List<Obremex.CommonLib.Model.Dictionary>
            {
                new Obremex.CommonLib.Model.Dictionary
                {
                    Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1654),
                    Value = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1680)
                },
                new Obremex.CommonLib.Model.Dictionary
                {
                    Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1718),
                    Value = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1732)
                },
                new Obremex.CommonLib.Model.Dictionary
                {
                    Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1774),
                    Value = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1788)
                },
                new Obremex.CommonLib.Model.Dictionary
                {
                    Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1828),
                    Value = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1842)
                },
                new Obremex.CommonLib.Model.Dictionary
                {
                    Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1894),
                    Value = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1908)
                },
                new Obremex.CommonLib.Model.Dictionary
                {
                    Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1962),
                    Value = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(1982)
                },
                new Obremex.CommonLib.Model.Dictionary
                {
                    Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2060),
                    Value = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2076)
                },
                new Obremex.CommonLib.Model.Dictionary
                {
                    Name = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2088),
                    Value = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2098)
                }
            };

            cbxFileFormat.DataSource = filenameFormats;
            cbxFileFormat.ValueMember = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2116);
            cbxFileFormat.DisplayMember = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2130);

            // SelectedValue is assigned once before the matching loop, unlike the album block. A
            // match assigns the same value again; without a match, the fallback assignment below
            // decides the selection.
            cbxFileFormat.SelectedValue = formatFileName;
            bool isFileFormatOK = false;
            foreach (var filenameFormat in filenameFormats)
            {
                if (filenameFormat.Value == formatFileName)
                {
                    cbxFileFormat.SelectedValue = formatFileName;
                    isFileFormatOK = true;
                    break;
                }
            }
            if (!isFileFormatOK)
            {
                cbxFileFormat.SelectedValue = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2142);
            }
            // As with the album box, the selection changes above rewrite tbxFilenameFormat through
            // cbxFileFormat_SelectedIndexChanged, so the stored pattern is put back last.
            tbxFilenameFormat.Text = formatFileName;

            string fillZero = Global.config.getValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2160));
            if (string.IsNullOrEmpty(fillZero))
            {
                fillZero = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2192);
            }
            // An empty value is first replaced by a default string, and the box is checked only
            // when the result equals the fixed comparison string.
            this.cbxFillZero.Checked = (fillZero == global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2198) ? true : false);

            string str2 = Global.config.getValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2204));
            // The preview setting gets no default. It must be loaded before the export checkboxes,
            // because their CheckedChanged is wired to the same handler, which reads
            // cbxShowPreviewImage.Checked. When they fire below, the handler writes the
            // already-loaded preview state rather than the designer's unchecked state.
            this.cbxShowPreviewImage.Checked = (str2 == global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2244) ? true : false);

            // Scroll is raised only by user movement, not by the programmatic Value set above, so
            // the label is filled here once the track bar value is final.
            this.lblThreadCount.Text = trackBarGather.Value.ToString();

            string num4 = Global.config.getValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2250));
            if (string.IsNullOrEmpty(num4))
            {
                num4 = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2282);
            }
            this.tbxFilterFileSize.Text = num4;


            string num5 = Global.config.getValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2288));
            if (string.IsNullOrEmpty(num5))
            {
                num5 = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2324);
            }
            this.tbxFilterPixelWidth.Text = num5;

            string num6 = Global.config.getValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2330));
            if (string.IsNullOrEmpty(num6))
            {
                num6 = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2368);
            }
            this.tbxFilterPixelHeight.Text = num6;

            string isFixExtName = Global.config.getValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2374));
            if (string.IsNullOrEmpty(isFixExtName))
            {
                isFixExtName = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2398);
            }
            // This box and the next use !=, so any stored text other than one fixed string counts
            // as checked. The export and finish boxes below use ==, and for them only an exact
            // match counts as checked.
            this.cbxFixExtName.Checked = (isFixExtName != global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2404));

            string isFixedDelete = Global.config.getValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2410));
            if (string.IsNullOrEmpty(isFixedDelete))
            {
                isFixedDelete = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2436);
            }
            this.cbxFixedDelete.Checked = (isFixedDelete != global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2442));

            string isExportTxt = Global.config.getValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2448));
            if (string.IsNullOrEmpty(isExportTxt))
            {
                isExportTxt = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2470);
            }
            // Its CheckedChanged is wired to cbxShowPreviewImage_CheckedChanged. If this
            // assignment checks it, the preview setting is written again, while this box's own
            // value reaches the config only through Apply. The description and URL-only boxes
            // below behave the same way.
            this.cbxExportTxt.Checked = (isExportTxt == global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2476));

            #region 导出网址图集介绍

            //导出网址图集介绍
            string exportDescription = Global.config.getValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2482));
            if (string.IsNullOrEmpty(exportDescription))
            {
                exportDescription = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2520);
            }
            this.cbxExportDescription.Checked = (exportDescription == global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2526));

            #endregion

            #region 只导出图片地址

            string onlyExportUrl = Global.config.getValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2532));
            if (string.IsNullOrEmpty(onlyExportUrl))
            {
                onlyExportUrl = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2562);
            }
            this.cbxOnlyExportUrl.Checked = (onlyExportUrl == global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2568));
            #endregion

            #region 任务结束后显示任务的失败原因

            //任务结束后显示任务的失败原因
            string showFailReason = Global.config.getValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2574));
            // The finish-time checkboxes have no CheckedChanged handler, so loading them has no
            // side effect; their state is written only by Apply.
            if (string.IsNullOrEmpty(showFailReason))
            {
                showFailReason = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2606);
            }
            this.cbxShowFailReason.Checked = (showFailReason == global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2612));

            #endregion

            #region 任务结束后播放音频

            //任务结束后播放音频
            string finishPlayMedia = Global.config.getValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2618));
            if (string.IsNullOrEmpty(finishPlayMedia))
            {
                finishPlayMedia = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2640);
            }
            this.cbxFinishPlayMedia.Checked = (finishPlayMedia == global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2646));
            #endregion

            #region 任务结束后自动关机

            //任务结束后自动关机
            string finishAutoShutDown = Global.config.getValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2652));
            if (string.IsNullOrEmpty(finishAutoShutDown))
            {
                finishAutoShutDown = global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2680);
            }
            this.cbxFinishAutoShutDown.Checked = (finishAutoShutDown == global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2686));

            #endregion
        }

        /// <summary>
        /// 预览图片checkbox,设置值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxShowPreviewImage_CheckedChanged(object sender, EventArgs e)
        {
            // Shared by the preview, export-text, URL-only and description checkboxes, but it
            // reads only cbxShowPreviewImage.Checked. Toggling any of the four stores the preview
            // state, and the sender's own value is not written here. Apply does not write the
            // preview setting.
            Global.config.setValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2692), this.cbxShowPreviewImage.Checked ? global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2738) : global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2732), false);
        }

        /// <summary>
        /// Only updates the label; the track bar value reaches the config when Apply runs.
        /// </summary>
        private void trackBarGather_Scroll(object sender, EventArgs e)
        {
            this.lblThreadCount.Text = trackBarGather.Value.ToString();
        }

        private void cbxAllDown_CheckedChanged(object sender, EventArgs e)
        {
            // Writes to the config at once. Apply has no line for this checkbox, so in this form
            // this handler is the only path by which its state reaches the config.
            Global.config.setValue(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2744), cbxAllDown.Checked ? global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2780) : global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2774), false);
        }

        /// <summary>
        /// Choosing a preset replaces any hand-edited filename pattern in the text box with the
        /// preset's value; the null check skips the case where the combo has no selected value.
        /// </summary>
        private void cbxFileFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbxFileFormat.SelectedValue != null)
            {
                tbxFilenameFormat.Text = cbxFileFormat.SelectedValue.ToString();
            }
        }

        /// <summary>
        /// Same rule for the album pattern: choosing a preset overwrites tbxAlbumFormat, and a null
        /// SelectedValue leaves the box untouched.
        /// </summary>
        private void cbxAlbumFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbxAlbumFormat.SelectedValue != null)
            {
                tbxAlbumFormat.Text = cbxAlbumFormat.SelectedValue.ToString();
            }
        }

        private void llFormatHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Passes a fixed string to Process.Start, which on the .NET Framework opens it through
            // the shell; if the shell cannot start it, the exception is thrown inside this
            // handler.
            System.Diagnostics.Process.Start(global::eYO1TM7iGlKLL86lCw.empvh6dZSo5pSUG8BZ.eF0YZf0gO(2786));
        }

        /// <summary>
        /// Both the extension-name and delete checkboxes are wired here, and nothing happens on a
        /// toggle; their state reaches the config only through Apply.
        /// </summary>
        private void cbxFixExtName_CheckedChanged(object sender, EventArgs e)
        {
        }
    }
}
