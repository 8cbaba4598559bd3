/*
 * Reads and writes the DisplayPort topology through the igfxDH data handler, converting between
 * the library's structs and the local DPTopology, DPBranchDevice and DPLeafDevice classes. A read
 * makes two GetDPTopology calls. The first returns port, branch and leaf counts, then the code
 * sizes arrays from them, sets bIsListQueried and calls again so the library fills them. Leaf
 * conversion goes through CopyFromCOMLeaf and CopyToCOMLeaf, and each copies the address bytes
 * into a new array. The static bExceptionOccurred flag is shared by GetDPTopology and
 * GetDPTopologySupport, which both reset it at the start of a query.
 */
using System;

namespace GfxUI.DataHandler
{
    class CDPTopologyApp
    {
        /// <summary>
        /// Static and shared, so a later query overwrites the result of an earlier one. Only
        /// GetDPTopology sets it to true.
        /// </summary>
        public static bool bExceptionOccurred = false;

        /// <summary>
        /// On success totalPorts holds ulNumValidPorts and topologyList[0..totalPorts-1] are new
        /// DPTopology objects. The caller's array must have at least that many slots. If it is too
        /// short, the indexing throws, the catch sets bExceptionOccurred, and entries already
        /// written stay in place. A null array skips the query entirely and returns false.
        /// </summary>
        public static bool GetDPTopology(ref int totalPorts, DPTopology[] topologyList)
        {
            bool bRetVal = false;

            try
            {
                if (topologyList != null)
                {
                    igfxDHNLib.CUI_GET_DP_TOPOLOGY DPTop = new igfxDHNLib.CUI_GET_DP_TOPOLOGY();
                    DPTop.Cmd = 0;
                    bExceptionOccurred = false;
                    // Room for four ports. Both loops below index this array up to
                    // ulNumValidPorts, so a count above 4 would throw and be caught.
                    DPTop.topologyList = new igfxDHNLib.CUI_DP_TOPOLOGY[4];

                    IgfxDH.DataHandler.GetDPTopology(ref DPTop);
                    if (DPTop.ErrorInfo.bErrorOccured == 0)
                    {
                        totalPorts = (int)DPTop.ulNumValidPorts;
                        // The first call only reports counts. Each port's Branches and Leaves must
                        // be allocated at exactly ulNumBranches and ulNumLeaves before the second
                        // call can fill them. For example, 2 branches and 3 leaves give arrays of
                        // length 2 and 3.
                        for (int i = 0; i < (int)DPTop.ulNumValidPorts; i++)
                        {
                            DPTop.topologyList[i].Branches = new igfxDHNLib.CUI_DP_TOPOLOGY_BRANCH[DPTop.topologyList[i].ulNumBranches];
                            DPTop.topologyList[i].Leaves = new igfxDHNLib.CUI_DP_TOPOLOGY_LEAF[DPTop.topologyList[i].ulNumLeaves];
                        }

                        // Tells the library the arrays are allocated and should be filled this
                        // time. Without it the second call would behave like the first.
                        DPTop.bIsListQueried = 1;
                        IgfxDH.DataHandler.GetDPTopology(ref DPTop);

                        bRetVal = true;
                        // Re-read after the second call, in case the library changed the count
                        // between the two calls.
                        totalPorts = (int)DPTop.ulNumValidPorts;

                        for (int i = 0; i < (int)DPTop.ulNumValidPorts; i++)
                        {
                            topologyList[i] = new DPTopology();
                            topologyList[i].bValid = true;
                            topologyList[i].PortType = (int)DPTop.topologyList[i].ePortType;
                            topologyList[i].NumberOfStreamsSupported = DPTop.topologyList[i].ucNumberOfStreamsSupported;

                            foreach (var branch in DPTop.topologyList[i].Branches)
                            {
                                DPBranchDevice branchDev = new DPBranchDevice();
                                // Copied into a local so its nested RelativeAddress fields can be
                                // read as a variable. The address bytes are then copied into a new
                                // array, so branchDev does not share the library's buffer.
                                igfxDHNLib.CUI_DP_TOPOLOGY_BRANCH tempBranch = branch;
                                branchDev.parentIndex = tempBranch.ulParentBranchIndex;
                                branchDev.bLooped = Convert.ToBoolean(tempBranch.bLoopDetected);
                                branchDev.rad.ucTotalLinkCount = tempBranch.RelativeAddress.ucTotalLinkCount;
                                branchDev.rad.ucAddress = new byte[tempBranch.RelativeAddress.ucAddress.Length];

                                tempBranch.RelativeAddress.ucAddress.CopyTo(branchDev.rad.ucAddress, 0);
                                topologyList[i].branches.Add(branchDev);
                            }

                            foreach (var leaf in DPTop.topologyList[i].Leaves)
                            {
                                topologyList[i].leaves.Add(CDPTopologyApp.CopyFromCOMLeaf(leaf));
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                bExceptionOccurred = true;
            }

            return bRetVal;
        }

        /// <summary>
        /// Port is cast straight to CUI_PORT_TYPES, the same int that GetDPTopology stored from
        /// ePortType. This call is not in a try block, so a library exception reaches the caller.
        /// On success the leaf's strName is rebuilt from scratch.
        /// </summary>
        public static bool GetDisplayNames(int Port, DPLeafDevice leaf)
        {
            bool bRetVal = false;

            if (leaf != null)
            {
                igfxDHNLib.CUI_GET_DP_LEAF_NAME nameParam = new igfxDHNLib.CUI_GET_DP_LEAF_NAME();
                nameParam.Cmd = 0;
                nameParam.ePortType = (igfxDHNLib.CUI_PORT_TYPES)Port;
                nameParam.leaf = CDPTopologyApp.CopyToCOMLeaf(leaf);

                IgfxDH.DataHandler.get_DPDisplayName(ref nameParam);
                if (nameParam.ErrorInfo.bErrorOccured == 0)
                {
                    bRetVal = true;
                    leaf.strName = "";

                    // Each byte becomes one char with the same code, stopping at the first zero
                    // byte. For example, bytes {65, 66, 0, 67} give "AB". If there is no zero
                    // byte, the whole array is used.
                    for (int i = 0; i < nameParam.leaf.ucMonitorName.Length; i++)
                    {
                        if (nameParam.leaf.ucMonitorName[i] == 0)
                        {
                            break;
                        }
                        leaf.strName += new String((char)nameParam.leaf.ucMonitorName[i], 1);
                    }
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Builds one library leaf per list entry, in list order, so the list index is the leaf
        /// index the library sees. A leaf whose rad.ucAddress is null throws while copying, and the
        /// method returns false. bHasInternalBridge is not copied here.
        /// </summary>
        public static bool SetDPTopology(int PortType, System.Collections.Generic.List<DPLeafDevice> DisplayList)
        {
            bool result = false;

            try
            {
                if (DisplayList != null)
                {
                    igfxDHNLib.CUI_SET_DP_TOPOLOGY setParams = new igfxDHNLib.CUI_SET_DP_TOPOLOGY();
                    setParams.ePortType = (igfxDHNLib.CUI_PORT_TYPES)PortType;
                    setParams.ulNumLeaves = (uint)DisplayList.Count;
                    setParams.Leaves = new igfxDHNLib.CUI_DP_TOPOLOGY_LEAF[setParams.ulNumLeaves];

                    for (int i = 0; i < setParams.ulNumLeaves; i++)
                    {
                        setParams.Leaves[i].ulParentBranchIndex = DisplayList[i].parentIndex;
                        setParams.Leaves[i].bActiveDisplay = Convert.ToInt32(DisplayList[i].bActiveDisplay);
                        setParams.Leaves[i].bOSAwareDisplay = Convert.ToInt32(DisplayList[i].bOSAwareDisplay);
                        setParams.Leaves[i].eLeafType = (igfxDHNLib.CUI_DP_LEAF_TYPE)DisplayList[i].displayType;

                        setParams.Leaves[i].RelativeAddress.ucTotalLinkCount = DisplayList[i].rad.ucTotalLinkCount;
                        setParams.Leaves[i].RelativeAddress.ucAddress = new byte[DisplayList[i].rad.ucAddress.Length];
                        DisplayList[i].rad.ucAddress.CopyTo(setParams.Leaves[i].RelativeAddress.ucAddress, 0);
                    }

                    // Errors from the library call are caught on their own. An exception and a
                    // nonzero bErrorOccured both leave result false.
                    try
                    {
                        IgfxDH.DataHandler.SetDPTopology(ref setParams);
                        if (setParams.ErrorInfo.bErrorOccured == 0)
                        {
                            result = true;
                        }
                    }
                    catch (Exception)
                    {
                        result = false;
                    }
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// strName is not set here and stays null until GetDisplayNames fills it.
        /// </summary>
        private static DPLeafDevice CopyFromCOMLeaf(igfxDHNLib.CUI_DP_TOPOLOGY_LEAF comLeaf)
        {
            DPLeafDevice leaf = new DPLeafDevice();
            leaf.parentIndex = comLeaf.ulParentBranchIndex;
            leaf.bActiveDisplay = Convert.ToBoolean(comLeaf.bActiveDisplay);
            leaf.bOSAwareDisplay = Convert.ToBoolean(comLeaf.bOSAwareDisplay);
            leaf.displayType = (DPLeafDevice.DisplayType)comLeaf.eLeafType;
            leaf.rad.ucTotalLinkCount = comLeaf.RelativeAddress.ucTotalLinkCount;
            leaf.rad.ucAddress = new byte[comLeaf.RelativeAddress.ucAddress.Length];
            leaf.bHasInternalBridge = Convert.ToBoolean(comLeaf.bHasInBuiltBranch);
            comLeaf.RelativeAddress.ucAddress.CopyTo(leaf.rad.ucAddress, 0);

            return leaf;
        }

        /// <summary>
        /// A null leaf gives a default struct with RelativeAddress left unset, and GetDisplayNames
        /// never passes null. A non-null leaf must have rad.ucAddress set, or the copy throws.
        /// </summary>
        private static igfxDHNLib.CUI_DP_TOPOLOGY_LEAF CopyToCOMLeaf(DPLeafDevice leaf)
        {
            igfxDHNLib.CUI_DP_TOPOLOGY_LEAF comLeaf = new igfxDHNLib.CUI_DP_TOPOLOGY_LEAF();

            if (leaf != null)
            {
                comLeaf.ulParentBranchIndex = leaf.parentIndex;
                comLeaf.bActiveDisplay = Convert.ToInt32(leaf.bActiveDisplay);
                comLeaf.bOSAwareDisplay = Convert.ToInt32(leaf.bOSAwareDisplay);
                comLeaf.bHasInBuiltBranch = Convert.ToInt32(leaf.bHasInternalBridge);
                comLeaf.eLeafType = (igfxDHNLib.CUI_DP_LEAF_TYPE)leaf.displayType;

                comLeaf.RelativeAddress = new igfxDHNLib.DP_RELATIVE_ADDRESS();
                comLeaf.RelativeAddress.ucTotalLinkCount = leaf.rad.ucTotalLinkCount;
                comLeaf.RelativeAddress.ucAddress = new byte[leaf.rad.ucAddress.Length];
                leaf.rad.ucAddress.CopyTo(comLeaf.RelativeAddress.ucAddress, 0);
            }

            return comLeaf;
        }

        /// <summary>
        /// iSupportStatus becomes 1 only when the query reports at least one valid port, and 0
        /// otherwise. The method returns false only when an exception is thrown, so a library error
        /// with bErrorOccured set still returns true with status 0.
        /// </summary>
        public static bool GetDPTopologySupport(ref int iSupportStatus)
        {
            bool bRetVal = true;
            iSupportStatus = 0;
            int totalPorts = 0;
            try
            {
                igfxDHNLib.CUI_GET_DP_TOPOLOGY DPTop = new igfxDHNLib.CUI_GET_DP_TOPOLOGY();
                DPTop.Cmd = 0;
                bExceptionOccurred = false;
                DPTop.topologyList = new igfxDHNLib.CUI_DP_TOPOLOGY[4];

                // Same two-phase query as GetDPTopology, but the filled lists are dropped. Only
                // the port count is used.
                IgfxDH.DataHandler.GetDPTopology(ref DPTop);
                if (DPTop.ErrorInfo.bErrorOccured == 0)
                {
                    totalPorts = (int)DPTop.ulNumValidPorts;
                    for (int i = 0; i < (int)DPTop.ulNumValidPorts; i++)
                    {
                        DPTop.topologyList[i].Branches = new igfxDHNLib.CUI_DP_TOPOLOGY_BRANCH[DPTop.topologyList[i].ulNumBranches];
                        DPTop.topologyList[i].Leaves = new igfxDHNLib.CUI_DP_TOPOLOGY_LEAF[DPTop.topologyList[i].ulNumLeaves];
                    }

                    DPTop.bIsListQueried = 1;
                    IgfxDH.DataHandler.GetDPTopology(ref DPTop);

                    bRetVal = true;
                    totalPorts = (int)DPTop.ulNumValidPorts;
                }
                if (totalPorts > 0)
                {
                    iSupportStatus = 1;
                }
            }
            catch (Exception)
            {
                iSupportStatus = 0;
                bRetVal = false;
            }

            return bRetVal;
        }
    }

    public class RAD
    {
        public byte ucTotalLinkCount;
        /// <summary>
        /// Set to a new array by the copy helpers. It is null right after DPLeafDevice or
        /// DPBranchDevice construction, and the copy helpers read its Length, so it must be filled
        /// before a leaf is sent back.
        /// </summary>
        public byte[] ucAddress;
    }

    public class DPLeafDevice
    {
        /// <summary>
        /// Converted to and from CUI_DP_LEAF_TYPE by numeric cast in both directions, so these
        /// values must stay numerically in step with the library enum.
        /// </summary>
        public enum DisplayType
        {
            Unknown = 0,
            DP,
            DVI_HDMI,
            VGA,
            Total
        }

        public RAD rad;
        public DisplayType displayType;
        public bool bOSAwareDisplay;
        public bool bActiveDisplay;
        public uint parentIndex;
        public string strName;
        public bool bHasInternalBridge;

        public DPLeafDevice()
        {
            rad = new RAD();
        }
    }

    public class DPBranchDevice
    {
        public RAD rad;
        public uint parentIndex;
        public bool bLooped;

        public DPBranchDevice()
        {
            rad = new RAD();
        }
    }

    public class DPTopology
    {
        public bool bValid;
        public System.Collections.Generic.List<DPBranchDevice> branches;
        public System.Collections.Generic.List<DPLeafDevice> leaves;
        /// <summary>
        /// Never set by the methods here.
        /// </summary>
        public int SelectedLeaf;
        /// <summary>
        /// Holds the library's port-type enum as an int. GetDisplayNames and SetDPTopology cast it
        /// back.
        /// </summary>
        public int PortType;
        public int NumberOfStreamsSupported;

        public DPTopology()
        {
            branches = new System.Collections.Generic.List<DPBranchDevice>();
            leaves = new System.Collections.Generic.List<DPLeafDevice>();
        }
    }
}
