/*
 * Builds the radio-button panels used to choose blocks, and looks up block data in the global
 * BlocksAvailable list by the first one or two characters of the block type. PopulateBlockList
 * stores the two group boxes in static fields. It fills the first box with one button per C block
 * plus a single Top button. The second box gets three width buttons, each with a Tags holding the
 * indices of that width's Top, Std, Q5, Q3 and Half blocks. SetTopRadios then sets the default
 * choices. The lookups return the first matching entry, or 1 or null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CydaZo.Routines;

namespace CydaZo.Systems
{
    public static class OptimaRoutines
    {              
        // Button Arrays
        public static GroupBox ButtonBox1, ButtonBox2;
        /// <summary>
        /// Returns the height of the first block whose type begins with the two-character code, or
        /// 1 when none matches. Every Blktype needs at least two characters for Substring(0, 2).
        /// </summary>
        public static double GetPanelHeight(string code)
        {
            for(int i = 0; i < GlobalVar.BlocksAvailable.Count; i++)
            {
                if (GlobalVar.BlocksAvailable[i].Blktype.Substring(0,2) == code)
                    return GlobalVar.BlocksAvailable[i].Height_M;
            }

            return 1;
        }

        /// <summary>
        /// Same lookup as GetPanelHeight, returning the width instead.
        /// </summary>
        public static double GetPanelWidth(string code)
        {
            for (int i = 0; i < GlobalVar.BlocksAvailable.Count; i++)
            {
                if (GlobalVar.BlocksAvailable[i].Blktype.Substring(0, 2) == code)
                    return GlobalVar.BlocksAvailable[i].Width_M;
            }
            return 1;
        }

        //
        // Forces One radio button to be selected.
        //
        public static void SetTopRadios()
        {
            // Checks Top only when no button in the first box whose text starts with TB or PP is
            // checked. Every radio text there must have at least two characters for Substring(0,
            // 2).
            bool foundOne = false;
            RadioButton radioB = null;

            if (ButtonBox1.Controls.Count > 0)
            {
                foreach (Control anyOne in ButtonBox1.Controls)
                {
                    if (anyOne is RadioButton)
                    {
                        RadioButton r = anyOne as RadioButton;

                        if (r.Text.Substring(0, 2) == "TB" || r.Text.Substring(0, 2) == "PP")
                            if (r.Checked)
                                foundOne = true;

                        if (r.Text == "Top")
                            radioB = r;
                    }
                }

                if (!foundOne && radioB != null)
                    radioB.Checked = true;
            }

            // After PopulateBlockList this holds, because it adds three width buttons.
            if (ButtonBox2.Controls.Count > 2)
            {
                // Width is always 8' 0" -------------------------------------------------------------------
                SetWidthRadios(2);
            }
        }

        /// <summary>
        /// Checks the control at position width counting from 1. Position 2 is the 8'0" button
        /// because PopulateBlockList adds the widths in 5'4", 8'0", 10'8" order. The control there
        /// must be a RadioButton.
        /// </summary>
        private static void SetWidthRadios(int width)
        {
            (ButtonBox2.Controls[width - 1] as RadioButton).Checked = true;
        }

        public static void BlockButton_Click(Object sender, EventArgs e)
        {
            if (sender is RadioButton)
            {
            }
        }
      
        // Make radio button for a panel and individual units.
        private static void MakeRadioButton(GroupBox grpbox, WallBlocks block, string name, int index, Tags tags)
        {
            // The button shows the block's LongName, or name when block is null.
            string qualName = block == null ? name : block.LongName;

            System.Drawing.SizeF extent;
            RadioButton radioButton = new RadioButton();

            using (System.Drawing.Graphics g = grpbox.CreateGraphics())
            {
                // Measured with a 495-pixel wrap width, so a name that wraps gets a taller button.
                extent = g.MeasureString(qualName, radioButton.Font, 495);
                radioButton.Text = qualName;
                radioButton.Height = (int)Math.Ceiling(extent.Height);
            }

            radioButton.Text = qualName;
            radioButton.Tag = tags;
            radioButton.AutoSize = true;
            // Row spacing is 1.3 times the measured height, with the first row one spacing down.
            // For example, a 13-pixel text gives spacing 17 and places index 2 at (8, 51).
            int rad = Convert.ToInt32(1.3 * radioButton.Height);
            radioButton.Location = new System.Drawing.Point(rad / 2, rad + (index * rad));
            radioButton.Name = qualName;
            radioButton.Size = new System.Drawing.Size(66, 17);
            radioButton.TabIndex = index;
            radioButton.UseVisualStyleBackColor = true;
            radioButton.Checked = false;
            grpbox.Controls.Add(radioButton);
        }

        public static void PopulateBlockList(GroupBox grpbox1, GroupBox grpbox2, List<WallBlocks> blocks)
        {
            ButtonBox1 = grpbox1;
            ButtonBox2 = grpbox2;

            ButtonBox1.Controls.Clear();
            ButtonBox2.Controls.Clear();

            ButtonBox2.Visible = true;

            int count1 = 0, count2 = 0;
            bool hasDoneFirst = false;

            // Each Tags collects indices into blocks for one width digit: 1, 2 or 3 in the third
            // type character. Slots that no block fills keep the values Tags() starts with.
            Tags tbt1tags = new Tags();
            Tags tbt2tags = new Tags();
            Tags clbtags = new Tags();

            for (int i = 0; i < blocks.Count; i++)
            {
                WallBlocks block = blocks[i];

                // An unnamed entry ends the scan, so blocks after the first unnamed one get no
                // buttons or tags.
                if (string.IsNullOrEmpty(block.Name))
                {
                    break;
                }

                if (block.Blktype.Substring(0, 1) == "C")
                {
                     // A C button's Tags holds its own index first and -1 in every other slot.
                     MakeRadioButton(ButtonBox1, block, "", count1, new Tags(i,-1,-1,-1,-1,-1));
                     count1++;

                }

                // All T blocks share one Top button, added at the first T block. The third type
                // character then stores the T block's index in the matching width's Top slot, and
                // the last such block wins.
                if (block.Blktype.Substring(0, 1) == "T")
                {
                    if (!hasDoneFirst)
                    {
                        MakeRadioButton(ButtonBox1, null, "Top", count1, null);
                        count1++;
                        hasDoneFirst = true;
                        
                    }

                    if (block.Blktype.Substring(2, 1) == "1")
                        tbt1tags.Top = i;

                    if (block.Blktype.Substring(2, 1) == "2")
                        tbt2tags.Top = i;

                    if (block.Blktype.Substring(2, 1) == "3")
                        clbtags.Top = i;
                }
            }

            //
            // Get the tag numbers for the blocks
            //
            for (int i = 0; i < blocks.Count; i++)
            {
                WallBlocks block = blocks[i];

                if (string.IsNullOrEmpty(block.Name))
                {
                    break;
                }

                // F blocks fill the same three tag sets: the second type character picks the slot
                // (S, 5, 3 or H) and the third picks the width. A later block with the same
                // characters overwrites the earlier index.
                if (block.Blktype.Substring(0, 1) == "F")
                {
                    if (block.Blktype.Substring(1, 1) == "S")  // Standard
                    {
                        if (block.Blktype.Substring(2, 1) == "1")
                            tbt1tags.Std = i;

                        if (block.Blktype.Substring(2, 1) == "2")
                            tbt2tags.Std = i;

                        if (block.Blktype.Substring(2, 1) == "3")
                            clbtags.Std = i;
                    }

                    if (block.Blktype.Substring(1, 1) == "5")
                    {
                        if (block.Blktype.Substring(2, 1) == "1")
                            tbt1tags.Q5 = i;

                        if (block.Blktype.Substring(2, 1) == "2")
                            tbt2tags.Q5 = i;

                        if (block.Blktype.Substring(2, 1) == "3")
                            clbtags.Q5 = i;
                    }

                    if (block.Blktype.Substring(1, 1) == "3")
                    {
                        if (block.Blktype.Substring(2, 1) == "1")
                            tbt1tags.Q3 = i;

                        if (block.Blktype.Substring(2, 1) == "2")
                            tbt2tags.Q3 = i;

                        if (block.Blktype.Substring(2, 1) == "3")
                            clbtags.Q3 = i;
                    }

                    if (block.Blktype.Substring(1, 1) == "H")   //Half
                    {
                        if (block.Blktype.Substring(2, 1) == "1")
                            tbt1tags.Half = i;

                        if (block.Blktype.Substring(2, 1) == "2")
                            tbt2tags.Half = i;

                        if (block.Blktype.Substring(2, 1) == "3")
                            clbtags.Half = i;
                    }
                }
            }

            // 5' 4"
            MakeRadioButton(ButtonBox2, null, "5'4\" W (Std, 5/4, 3/4, Half)", count2++, tbt1tags);
            // 8' 0"
            MakeRadioButton(ButtonBox2, null, "8'0\" W (Std, 5/4, 3/4, Half)", count2++, tbt2tags);
            //10' 8"
            MakeRadioButton(ButtonBox2, null, "10'8\" W (Std, 5/4, 3/4, Half)", count2++, clbtags);

            if (count1 > 0)
            {
                // The first button sits one row spacing down, so its top gives the row spacing.
                int buttonHt = ButtonBox1.Controls[0].Top + 2;
                // Example: four buttons with the first at top 17 give a height of (4 + 1) × 19 =
                // 95.
                ButtonBox1.Height = Convert.ToInt32(count1 + 1) * buttonHt;
                ButtonBox1.Width = 180;
            }

            if (count2 > 0)
            {
                int buttonHt = ButtonBox2.Controls[0].Top + 2;
                ButtonBox2.Height = Convert.ToInt32(count2 + 1) * buttonHt;
                ButtonBox2.Width = 180;
            }

            // New buttons start unchecked, so this leaves Top and the 8'0" width selected.
            SetTopRadios();
        }

        /// <summary>
        /// C and T codes match on their first character alone and other codes on their first two.
        /// So "T24" returns the first T block of any kind, and "FS1" returns the first FS block
        /// whatever its width digit. Returns null when nothing matches.
        /// </summary>
        public static BlockRec FindPanelName(string code)
        {
            int len = 2;

            if (code.Substring(0, 1) == "C")
                len = 1;

            if (code.Substring(0, 1) == "T")
                len = 1;

            foreach (BlockRec tempp in GlobalVar.BlocksAvailable)
            {
                if (code.Substring(0, len) == tempp.Blktype.Substring(0, len))
                {
                    return tempp;
                }
            }

            return null;
        }
    }
}
