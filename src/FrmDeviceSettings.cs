/*
 * A docked window that lists the drive setup steps as a tree and shows the panel for the selected
 * step, taken from vixCore, in the right half of the split container. GUI_BuildForm fills the tree
 * with top-level nodes whose Tag holds an integer ID. On selection the handler hides every panel,
 * stores the node's ID in selectedID and runs the panel checks in turn until one matches. A
 * double-click, or a timer started by WIZ_StartWizardTimer, starts the wizard for an ID, and
 * hiding the window is undone unless vixCore agrees to leave.
 */
using System;
using System.Windows.Forms;
using File = System.IO.File;
using Path = System.IO.Path;
using Directory = System.IO.Directory;

using WeifenLuo.WinFormsUI.Docking;
 

namespace WelneZa
{
    public partial class FrmDeviceSettings : DockContent
    {
        /// <summary>
        /// ID of the current tree node, written in treeProject_AfterSelect before any panel check
        /// reads it through IsNotSelected.
        /// </summary>
        private int selectedID;
        /// <summary>
        /// Copied from selectedID whenever a panel is shown; because AfterSelect updates selectedID
        /// first, it ends up holding the ID of the panel now on screen.
        /// </summary>
        private int lastSelectedID;
        private VixCore vixCore;

       
        /// <summary>
        /// vixCore supplies panels, strings, images and wizards; every handler dereferences it, so
        /// it must not be null.
        /// </summary>
        public FrmDeviceSettings(VixCore vixcore)
        {
            InitializeComponent();
            vixCore = vixcore;

            lastSelectedID = 0;
        }

       

        /// <summary>
        /// Each panel check returns early when this is true, so at most one check in the chain
        /// shows a panel.
        /// </summary>
        public bool IsNotSelected(int id)
        {
            return selectedID != id;
        }

        public int GetSelectedID
        {
            get { return selectedID; }
        }

 

        public void GUI_HidePanel(UserControl uc)
        {
            // Panels that are still null are skipped instead of throwing.
            if (uc == null)
                return;

            uc.Visible = false;
        }


        // Alle Panels sind unsichtbar ....
        public void GUI_HideAllPanels()
        {
            // All eleven panels are hidden so only the one chosen afterwards is visible in Panel2.
            GUI_HidePanel(vixCore.pnlProject);
            GUI_HidePanel(vixCore.pnlController);
            GUI_HidePanel(vixCore.pnlUserUnit);
            GUI_HidePanel(vixCore.pnlActuator);
            GUI_HidePanel(vixCore.pnlGear);
            GUI_HidePanel(vixCore.pnlMotor);
            GUI_HidePanel(vixCore.pnlMotionMode);
            GUI_HidePanel(vixCore.pnlSwitches);
            GUI_HidePanel(vixCore.pnlHoming);
            GUI_HidePanel(vixCore.pnlLimits);
            GUI_HidePanel(vixCore.pnlOnline);
        }


        
        private void FrmDeviceSettings_Load(object sender, EventArgs e)
        {
            // Image 1 goes into the picture box above the tree, where the designer's Zoom layout
            // scales it.
            bmpSeldelio.BackgroundImage = vixCore.IMAGE_LoadFile(1);
        }


        private TreeNode GUI_AddTreeNode(int dbguiid, int wizid)
        {
            TreeNode node;
            // The text comes from the GUI string table, while the node's Tag holds the wizard ID
            // that GUI_FindTreeNode and the panel checks compare against.
            node = treeProject.Nodes.Add(vixCore.DB_GetGuiStr(dbguiid));
            node.Tag = wizid;
            return node;
        }


        public void GUI_SetTreeCfgState(int wizid, int cfgstate)
        {
            TreeNode node;
            node = GUI_FindTreeNode(wizid);

            if (node == null)
                return;

            // cfgstate is used directly as an image index: 0, 1 and 2 are the NOK, OK and
            // Attention icons. Both indexes are set so the icon stays the same when the node is
            // selected.
            node.ImageIndex = cfgstate;
            node.SelectedImageIndex = cfgstate;
        }


        
        // Finde den Knoten (Wizard ID)
        public TreeNode GUI_FindTreeNode(int wizid)
        {
            // Only top-level nodes are searched and the first match wins; before GUI_BuildForm has
            // run this returns null.
            foreach (TreeNode node in treeProject.Nodes)
            {
                if (wizid == ((int)node.Tag))
                    return node;
            }

            return null;
        }

        // Baut die Form auf ... Baumstruktur
        public void GUI_BuildForm()
        {  
            // Clearing first keeps repeated calls from adding the nodes twice.
            treeProject.Nodes.Clear();

            // The first node, ID 1, is selected so the project panel is the starting view.
            treeProject.SelectedNode = GUI_AddTreeNode(20100, 1);
            GUI_AddTreeNode(20200, 2);
            GUI_AddTreeNode(20300, 3);
            // Nodes are added in ID order from 1 to 11, and the panel checks and WIZ_StartWizard
            // use the same numbers.
            GUI_AddTreeNode(20410, (int)PanelID.ucActuator);
            GUI_AddTreeNode(20420, 5);
            GUI_AddTreeNode(20430, 6);
            GUI_AddTreeNode(20440, 7);
            GUI_AddTreeNode(20450, 8);
            GUI_AddTreeNode(20460, 9);
            GUI_AddTreeNode(20470, 10);
            GUI_AddTreeNode(20480, 11);

            // Replaces the designer's "Drive Setup" caption with string 1201.
            TabText = vixCore.DB_GetGuiStr(1201);
        }

        private void GUI_SelectPNL(UserControl uc)
        {
            lastSelectedID = selectedID; // Merken!!!!!

            // The shared panel is moved into Panel2 on every selection, because a control can have
            // only one parent.
            uc.Parent = splitContainer1.Panel2;
            uc.Visible = true;
            uc.Dock = DockStyle.Fill;
        }


        
         
        // Project wurde selektiert
        private bool GUI_pnlProjectIsSelected()
        {
            if (IsNotSelected(1))
                return false;

            GUI_SelectPNL(vixCore.pnlProject);
            return true;
        }


        // Controller wurde selektiert
        private bool GUI_pnlControllerIsSelected()
        {
            if (IsNotSelected(2))
                return false;

            // The controller panel is filled before it is shown, while the panels below are shown
            // first and then filled.
            vixCore.GUI_FillControllerPanel();
            GUI_SelectPNL(vixCore.pnlController);
            return true;
        }

        // User Unit wurde selektiert
        private bool GUI_pnlUserUnitIsSelected()
        {
            if (IsNotSelected(3))
                return false;

            GUI_SelectPNL(vixCore.pnlUserUnit);
            vixCore.GUI_FillUserUnitPanel();
            return true;
        }

        private bool GUI_pnlActuatorIsSelected()
        {
            if (IsNotSelected((int)PanelID.ucActuator))
                return false;

            GUI_SelectPNL(vixCore.pnlActuator);
            vixCore.GUI_FillActuatorPanel();
            return true;
        }

        private bool GUI_pnlGearIsSelected()
        {
            if (IsNotSelected(5))
                return false;

            GUI_SelectPNL(vixCore.pnlGear);
            vixCore.GUI_FillGearPanel();
            return true;
        }

        private bool GUI_pnlMotorIsSelected()
        {
            if (IsNotSelected(6))
                return false;

            GUI_SelectPNL(vixCore.pnlMotor);
            vixCore.GUI_FillMotorPanel();
            return true;
        }

        private bool GUI_pnlMotionModeIsSelected()
        {
            if (IsNotSelected(7))
                return false;

            GUI_SelectPNL(vixCore.pnlMotionMode);
            vixCore.GUI_FillMotionModePanel();
            return true;
        }

        private bool GUI_pnlSwitchesIsSelected()
        {
            if (IsNotSelected(8))
                return false;

            GUI_SelectPNL(vixCore.pnlSwitches);
            vixCore.GUI_FillSwitchPanel();
            return true;
        }

        private bool GUI_pnlHomingIsSelected()
        {
            if (IsNotSelected(9))
                return false;

            GUI_SelectPNL(vixCore.pnlHoming);
            vixCore.GUI_FillHomingPanel();
            return true;
        }

        private bool GUI_pnlLimitsIsSelected()
        {
            if (IsNotSelected(10))
                return false;

            GUI_SelectPNL(vixCore.pnlLimits);
            // Limits and Online rebuild themselves through GUI_BuildPanel instead of a vixCore
            // fill method.
            vixCore.pnlLimits.GUI_BuildPanel();
            return true;
        }

        private bool GUI_pnlControlCircuitIsSelected()
        {
            if (IsNotSelected(11))
                return false;

            return true;
        }

        private bool GUI_pnlOnlineIsSelected()
        {
            // ID 11, the last node built by GUI_BuildForm, leads to the online panel.
            if (IsNotSelected(11))
                return false;

            GUI_SelectPNL(vixCore.pnlOnline);
            vixCore.pnlOnline.GUI_BuildPanel();
            vixCore.pnlOnline.Show();
            return true;
        }

        private bool GUI_pnlOnline2IsSelected()
        {
            if (IsNotSelected(12))
                return false; 

            return true;
        }
        
        




        private void treeProject_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Hiding first means the previous panel disappears even if the new ID matches no
            // check.
            GUI_HideAllPanels();

            selectedID = vixCore.TREE_GetSelectedNodeID (treeProject);

            // A check returns false when its ID does not match. For example, tag 6 fails the
            // checks for 1 to 5, then the motor check shows its panel and the handler returns.
            if (GUI_pnlProjectIsSelected())
                return;

            if (GUI_pnlControllerIsSelected())
                return;

            if (GUI_pnlUserUnitIsSelected())
                return;

            if (GUI_pnlActuatorIsSelected())
                return;

            if (GUI_pnlGearIsSelected())
                return;

            if (GUI_pnlMotorIsSelected())
                return;

            if (GUI_pnlMotionModeIsSelected())
                return;

            if (GUI_pnlSwitchesIsSelected())
                return;

            if (GUI_pnlHomingIsSelected())
                return;

            if (GUI_pnlLimitsIsSelected())
                return;

            // This is the last check, so an ID that matches nothing leaves Panel2 empty.
            GUI_pnlOnlineIsSelected();
        }


        
        
        private void treeProject_DoubleClick(object sender, EventArgs e)
        {
            // Uses the ID of the currently selected node, so a double-click opens the wizard for
            // the step shown.
            WIZ_StartWizard(vixCore.TREE_GetSelectedNodeID(treeProject));
        }


        
        // Startet den zum Knoten passenden Wizard
        public void WIZ_StartWizard(int id)
        {
            // IDs that match none of these branches start no wizard and fall through silently.
            if (id == 2)
            {
                vixCore.WIZ_SelectController();
                return;
            }

            if (id == (int)PanelID.ucActuator)
            {
                vixCore.WIZ_SelectActuator();
                return;
            }

            if (id == 5)
            {
                vixCore.WIZ_SelectGear();
                return;
            }

            if (id == 6)
            {
                vixCore.WIZ_SelectMotor();
                return;
            }

            if (id == 7)
            {
                vixCore.WIZ_SelectMotionMode();
                return;
            }

            if (id == 8)
            {
                vixCore.WIZ_SelectSwitchMode();
                return;
            }

            if (id == 9)
            {
                vixCore.WIZ_SelectHomingMode();
                return;
            }
        }


        /// <summary>
        /// Selects the node for id right away, so its panel appears, and starts the wizard only
        /// after interval milliseconds, from timer1_Tick.
        /// </summary>
        public void WIZ_StartWizardTimer(int id, int interval)
        {
            // Knoten im Baum markieren
            treeProject.SelectedNode = vixCore.TREE_FindNode(treeProject.Nodes, id);

            // Per Timer Wizard aufrufen
            timer1.Tag = id;
            // The ID travels to the tick handler in timer1.Tag, which must be set before the timer
            // is enabled.
            timer1.Interval = interval;
            timer1.Enabled = true;
        }

        public void WIZ_StartWizardTimer(int id)
        {
            // The delay defaults to 100 ms.
            WIZ_StartWizardTimer(id, 100);
        }


        // Timer für Timer Mechanismus
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Disabling the timer first makes each start fire exactly once.
            timer1.Enabled = false;

            int nodeid = (int)timer1.Tag;

            // Only IDs below 100 start a wizard; larger IDs just leave their node selected.
            if (nodeid < 100)
                WIZ_StartWizard(nodeid);
        }
 
             
        
        // Visible Property wurde geändert
        private void FrmDeviceSettings_VisibleChanged(object sender, EventArgs e)
        {
            // The designer sets HideOnClose, so a hide lands here. When vixCore returns true the
            // window stays hidden; otherwise Show() displays it again.
            if (! Visible)
            {
                if (vixCore.ONLINE_UserWantsToLeaveOnlineWindow())
                    return;

                Show(); 
            }
        }

        
        
    }
}
