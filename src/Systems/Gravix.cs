/*
 * Builds and runs a Windows Forms group of controls for choosing blocks, and also provides a
 * system class that does nothing when drawing or laying out. PopulateBlockList stores the target
 * GroupBox in the shared static ButtonBox. It fills the box with radio buttons for core blocks and
 * an optional Top choice, plus check boxes for the other block types. Every other routine here
 * reads that same ButtonBox, so PopulateBlockList must run first. SetTopRadio and SetEnables
 * enable or disable the check boxes to match the selected radio, BlockButton_Click does the same
 * on a click, and GravixValid checks the final selection before it is used.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace CydaZo.Systems
{
    /// <summary>
    /// Base Class For Analysis
    /// </summary>
    abstract public class BlockSystem
    {
        /// <summary>
        ///  Global reference to Design
        /// </summary>
        public Design Design;
        /// <summary>
        /// Each concrete system supplies its own drawing and layout; the versions in DefaultSystem
        /// have empty bodies.
        /// </summary>
        public abstract void DrawWallBlocks(bool drawBlocks, double textHt, bool drawAll);

        public abstract void DrawWallArea();

        public abstract void SystemLayout(TCalcMode calc);

        /// <summary>
        /// Design is a public field left null here, so it has to be assigned after construction.
        /// </summary>
        protected BlockSystem()
        {
            Design = null;
        }
    }

    /// <summary>
    /// A system whose draw and layout methods do nothing; its only effect is setting a global flag
    /// when it is built.
    /// </summary>
    class DefaultSystem : BlockSystem
    {
        public DefaultSystem(CydaZo.Section analysis)
        {
            // Constructing this system switches the program-wide Gravity flag on, which any code
            // reading GlobalVar.Gravity will see.
            GlobalVar.Gravity = true;
        }

        public override void DrawWallBlocks(bool drawBlocks, double textHt, bool drawAll)
        {
            if (Design == null)
            {
            }

        }  //nothing

        public override void DrawWallArea()
        {
        }  //nothing

        public override void SystemLayout(CydaZo.TCalcMode calc)
        {
            if (Design == null) { }

        }
    }


    public static class GravixSystemRoutines
    {
        /// <summary>
        /// Assigned only by PopulateBlockList; every other routine dereferences it, so calling them
        /// before the box is populated throws a NullReferenceException.
        /// </summary>
        public static GroupBox ButtonBox = null;
        #region Public Static Methods
        /// <summary>
        /// Scans the available blocks in order and returns the height of the first one whose first
        /// Blktype element, converted to text, equals code; falls back to 1.0 when nothing matches.
        /// </summary>
        public static double GetBlockHeight(string code)
        {
            foreach (BlockRec blktype in GlobalVar.BlocksAvailable)
            {
                if (blktype.Blktype[0].ToString() == code)
                    return blktype.Height_M;
            }

            return 1.0;
        }

        /// <summary>
        /// Same lookup as GetBlockHeight but returns the width, again defaulting to 1.0.
        /// </summary>
        public static double GetBlockWidth(string code)
        {
            foreach (BlockRec blktype in GlobalVar.BlocksAvailable)
            {
                if (blktype.Blktype[0].ToString() == code)
                    return blktype.Width_M;
            }
 
            return 1.0;
        }

        /// <summary>
        /// Works out which radio kind is checked and enables the check boxes that belong to it.
        /// </summary>
        public static void SetEnables()
        {
            // Core here means a radio whose text begins with TB or PP.
            bool IsCoreSelected = false;
            bool IsTopSelected = false;

            if (ButtonBox.Controls.Count > 0)
            {

                foreach (Control control in ButtonBox.Controls)
                {

                    if (control is RadioButton)
                    {
                        RadioButton rButton = control as RadioButton;

                        if (rButton.Text.Substring(0, 2) == "TB" || rButton.Text.Substring(0, 2) == "PP")
                            if (rButton.Checked)
                                IsCoreSelected = true;
                        if (rButton.Text == "Top")
                            if (rButton.Checked)
                                IsTopSelected = true;
                    }
                }
                // When neither kind is checked, the first control is forced on and treated as
                // core; radios are added before check boxes, so when any radio exists this is the
                // first radio created.
                if (!IsCoreSelected && !IsTopSelected)
                {
                    RadioButton rButton = ButtonBox.Controls[0] as RadioButton;
                    rButton.Checked = true;
                    IsCoreSelected = true;
                }
            }
            // L check boxes follow the core choice and T check boxes follow Top; other check boxes
            // keep their current enabled state.
            foreach (Control control in ButtonBox.Controls)
            {

                if (control is CheckBox)
                {
                    CheckBox chkBox = control as CheckBox;
                    if (chkBox.Text.Substring(0, 1) == "L")
                        chkBox.Enabled = IsCoreSelected;
                    if (chkBox.Text.Substring(0, 1) == "T")
                        chkBox.Enabled = IsTopSelected;
                }

            }
        }

        /// <summary>
        /// Unchecks every radio but does not recompute which check boxes are enabled.
        /// </summary>
        public static void ClearRadios()
        {

            if (ButtonBox.Controls.Count > 0)
            {

                foreach (Control control in ButtonBox.Controls)
                {

                    if (control is RadioButton)
                    {
                        RadioButton rButton = control as RadioButton;
                        rButton.Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Selects Top only if no core radio is checked and a Top radio exists, then recomputes the
        /// enables. Right after PopulateBlockList no radio is checked, so a box with a Top radio
        /// starts on Top. A box without one falls through to SetEnables, which checks the first
        /// control.
        /// </summary>
        public static void SetTopRadio()
        {
            bool IsCoreSelected = false;
            RadioButton topButton = null;

            if (ButtonBox.Controls.Count > 0)
            {

                foreach (Control control in ButtonBox.Controls)
                {

                    if (control is RadioButton)
                    {
                        RadioButton rButton = control as RadioButton;

                        if (rButton.Text.Substring(0, 2) == "TB" || rButton.Text.Substring(0, 2) == "PP")
                            if (rButton.Checked)
                                IsCoreSelected = true;
                        if (rButton.Text == "Top")
                            topButton = rButton;
                    }
                }
                if (!IsCoreSelected && topButton != null)
                {
                    topButton.Checked = true;
                }
            }
            SetEnables();
        }

        /// <summary>
        /// Checks the selection against the first checked radio, in control order, that is either
        /// Top or core. Shows a message box whenever the result is false.
        /// </summary>
        public static bool GravixValid()
        {
            bool valid = false;
            foreach (Control control in ButtonBox.Controls)
            {

                if (control is RadioButton)
                {
                    RadioButton rButton = control as RadioButton;

                    if (rButton.Checked)
                    {
                        // Top is valid only if at least one check box starting with T is checked.
                        if (rButton.Text == "Top")
                        {
                            foreach (Control control2 in ButtonBox.Controls)
                            {

                                if (control2 is CheckBox)
                                {
                                    CheckBox chkBox = control2 as CheckBox;
                                    if (chkBox.Text.Substring(0, 1) == "T" && chkBox.Checked)
                                        return true;
                                }
                            }
                            MessageBox.Show("One or more Top Blocks must be Checked", "Error");
                            return false;
                        }
                        else if (rButton.Text.Substring(0, 2) == "TB" || rButton.Text.Substring(0, 2) == "PP")
                        {
                            // For a core choice only the first L check box counts. If it is
                            // unchecked, it is checked automatically with a warning and the
                            // selection is accepted. With no L box, the scan moves on to the
                            // remaining radios.
                            foreach (Control control2 in ButtonBox.Controls)
                            {

                                if (control2 is CheckBox)
                                {
                                    CheckBox chkBox = control2 as CheckBox;
                                    if (chkBox.Text.Substring(0, 1) == "L")
                                    {
                                        if (chkBox.Checked == false)
                                        {
                                            MessageBox.Show("L Block was not Checked (fixed)", "Warning");
                                            chkBox.Checked = true;
                                        }
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached when no radio is checked, when the checked radio is neither Top nor core, or
            // when a core radio has no L box; valid is never set, so this always returns false.
            MessageBox.Show("Invalid Gravix Block Selection");
            return valid;
        }

        /// <summary>
        /// Unlike SetEnables, which enables L boxes only for TB or PP radios, any radio other than
        /// Top enables the L boxes here; a sender that is not a RadioButton changes nothing.
        /// </summary>
        public static void BlockButton_Click(object sender, EventArgs e)
        {
            if (sender is RadioButton)
            {
                RadioButton rButton = sender as RadioButton;

                foreach (Control control in ButtonBox.Controls)
                {

                    if (control is CheckBox)
                    {
                        CheckBox chkBox = control as CheckBox;
                        if (chkBox.Text.Substring(0, 1) == "L")
                            chkBox.Enabled = (rButton.Text != "Top");
                        if (chkBox.Text.Substring(0, 1) == "T")
                        {
                            chkBox.Enabled = (rButton.Text == "Top");
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Uses the block's LongName, or name when block is null, which is how the Top radio is
        /// created.
        /// </summary>
        private static void MakeRadioButton(WallBlocks block, string name, int index)
        {
            string strName = block == null ? name : block.LongName;

            RadioButton newButton = new RadioButton();
            SizeF sz;
            using (var graph = ButtonBox.CreateGraphics())
            {
                // The text is measured with a 495-pixel wrap width, and the measured height is
                // rounded up to whole pixels.
                sz = graph.MeasureString(strName, newButton.Font, 495);
                newButton.Text = strName;
                newButton.Height = (int)Math.Ceiling(sz.Height);
            }

            newButton.Text = strName;
            newButton.AutoSize = true;

            // The row pitch is 1.3 times the height. For example, 17 gives 22.1, converted to 22,
            // and index 2 then places the button at x 11, y 66, leaving one empty row above row 0.
            int buttonHeight = Convert.ToInt32(newButton.Height * 1.3);

            newButton.Location = new Point(buttonHeight / 2, buttonHeight + index * buttonHeight);
            newButton.Name = strName;
            newButton.Size = new Size(66, 17);
            newButton.TabIndex = index;
            newButton.UseVisualStyleBackColor = true;
            newButton.Checked = false;
            // Clicking a radio reruns the check-box enabling through BlockButton_Click.
            newButton.Click += new System.EventHandler(BlockButton_Click);

            ButtonBox.Controls.Add(newButton);
        }

        /// <summary>
        /// Same sizing and row pitch as MakeRadioButton, shifted right by offset pixels; block must
        /// not be null because its LongName is read directly.
        /// </summary>
        private static void MakeCheckBox(WallBlocks block, int index, int offset)
        {
            CheckBox newChkBtn = new CheckBox();
            SizeF sz;
            using (var graph = ButtonBox.CreateGraphics())
            {
                sz = graph.MeasureString(block.LongName, newChkBtn.Font, 495);
                newChkBtn.Text = block.LongName;
                newChkBtn.Height = (int)Math.Ceiling(sz.Height);
            }
            newChkBtn.Text = block.LongName;
            newChkBtn.AutoSize = true;

            int buttonHeight = Convert.ToInt32(newChkBtn.Height * 1.3);

            newChkBtn.Location = new Point(offset + buttonHeight / 2, buttonHeight + index * buttonHeight);
            newChkBtn.Name = block.LongName;
            newChkBtn.Size = new Size(66, 17);
            newChkBtn.TabIndex = index;
            newChkBtn.UseVisualStyleBackColor = true;

            newChkBtn.Checked = false;
            ButtonBox.Controls.Add(newChkBtn);
        }

        /// <summary>
        /// Rebuilds the box in two passes over blocks: radios first, then check boxes, so the
        /// Controls order is core radios, Top, then check boxes.
        /// </summary>
        public static void PopulateBlockList(GroupBox grpbox, List<WallBlocks> blocks)
        {
            ButtonBox = grpbox;
            // Clearing first means a repeated call rebuilds the box instead of stacking new
            // controls on old ones.
            ButtonBox.Controls.Clear();
            int height = 0;
            bool top = false;
            // Check-box rows: L and T types start at row 0 and X types at row 7, both at offset
            // 90; any other type starts at row 6 with offset 0.
            int counterLeft = 0;
            int counterRight = 6;
            int counterMiddle = 7;
            foreach (WallBlocks worker in blocks)
            {
                // The first block with an empty name ends the pass; later blocks are ignored in
                // both passes.
                if (String.IsNullOrEmpty(worker.Name))
                {
                    break;
                }

                // Each block whose type starts with C becomes a radio, in list order.
                if (worker.Blktype.Substring(0, 1) == "C")
                {
                    MakeRadioButton(worker, "", height);
                    height++;
                }
                if (worker.Blktype.Substring(0, 1) == "T")
                    top = true;

            }

            // A single Top radio is added after the core radios if any T-type block was seen.
            if (top)
            {
                MakeRadioButton(null, "Top", height);
                height++;
            }
            foreach (WallBlocks worker in blocks)
            {
                if (String.IsNullOrEmpty(worker.Name))
                {
                    break;
                }

                if (worker.Blktype.Substring(0, 1) != "C")
                {
                    if (worker.Blktype.Substring(0, 1) == "L" || worker.Blktype.Substring(0, 1) == "T") //left
                        MakeCheckBox(worker, counterLeft++, 90);
                    else if (worker.Blktype.Substring(0, 1) == "X") //middle
                        MakeCheckBox(worker, counterMiddle++, 90);
                    else //right
                        MakeCheckBox(worker, counterRight++, 0);
                    // height counts every control created, so it stays zero only when the box is
                    // empty, and Controls[0] below then exists.
                    height++;
                }
            }

            if (height > 0)
            {
                // The panel height uses the first control's height and the larger of the right or
                // middle counters, which already include their starting offsets, plus the row the
                // controls start below the top.
                int buttonHeight = ButtonBox.Controls[0].Height;
                // For example, three unmatched-type boxes leave counterRight at 9 against
                // counterMiddle 7, giving 10 times the first control's height.
                ButtonBox.Height = Convert.ToInt32((Math.Max(counterRight, counterMiddle) + 1) * buttonHeight);
                ButtonBox.Width = 200;
            }
            // Runs after all controls exist, so the initial selection and enables cover the full
            // set.
            SetTopRadio();
        }

        #endregion
    }
}
