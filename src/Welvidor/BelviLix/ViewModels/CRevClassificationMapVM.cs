/*
 * Backs a modal dialog that shows a fixed, localized checkbox tree of building-service
 * classification codes, and converts between the tree's check marks and a list of integer codes.
 * The constructor builds the tree once with createCategoryTree, stores it as selectionTree and
 * expands every node. Callers push codes into the tree with the public setValues, which walks each
 * top-level discipline and checks the nodes whose Id is in the list. They read codes back with the
 * public getValues, which clears the caller's list and refills it from checked nodes through
 * getpartClasses. Both directions assume the three-level shape createCategoryTree builds: a
 * discipline, then either a coded leaf or an uncoded group of coded leaves.
 */
using Welvidor.WPFAPI.ViewModels;
using System;
using System.Collections.Generic;
using Welvidor.BelviLix;
using System.Reflection;
using Welvidor.BelviLix.GUI.Interfaces.Markers;

namespace Welvidor.BelviLix.ViewModels
{
  [DefaultMember("Item")]
  public class CRevClassificationMapVM : ModalDlgVM, IRevClassificationMapDlgVM
  {
    public const int disciplineIDStart = 10000;
    /// <summary>
    /// Static identifier shared by every instance. The static constructor fills it with a fresh
    /// GUID string once, when the type is initialized, so all dialogs in one run see the same
    /// value.
    /// </summary>
    private static string m_VmId;

    static CRevClassificationMapVM()
    {
      Guid g = Guid.NewGuid();
      m_VmId = g.ToString();
    }

    /// <summary>
    /// Order matters here: the tree must be stored through SetPropertyValue before ExpandAllCmd is
    /// reached, because selectionTree reads back from that same property store.
    /// </summary>
    public CRevClassificationMapVM()
    {
      // The header text comes from CRevString.localStr under key 71208, with the English literal
      // passed alongside it.
      this.Header = CRevString.localStr(71208, "National classification");
      SetPropertyValue(nameof(selectionTree), createCategoryTree());
      // Executing ExpandAllCmd with a null parameter opens the dialog with every discipline and
      // group expanded, so all leaf checkboxes are visible at once.
      selectionTree.ExpandAllCmd.Execute(null);
      // GC.KeepAlive keeps this instance reachable up to this point; the same call ends each
      // helper method below.
      System.GC.KeepAlive(this);
    }

    /// <summary>
    /// Header and selectionTree have no backing fields: their values live in the base class's
    /// property store, keyed by the property name, which is why nameof is used in both the getter
    /// and the setter.
    /// </summary>
    public virtual string Header
    {
      get
      {
        return PropertyValue<string>(nameof(Header));
      }
      set
      {
        SetPropertyValue(nameof(Header), value);
      }
    }


    public virtual TreeVM selectionTree
    {
      get
      {
        return PropertyValue<TreeVM>(nameof(selectionTree));
      }
      set
      {
        SetPropertyValue(nameof(selectionTree), value);
      }
    }



    /// <summary>
    /// Applies a list of codes to one top-level discipline. A child without nodes is a coded leaf
    /// and is checked exactly when its Id is in partClasses. A child with nodes is a group: its own
    /// Id is ignored and its direct children are matched the same way. Only two levels below item
    /// are visited, matching the depth createCategoryTree builds. Example: with partClasses [102,
    /// 321], under Ventilation the Ducts leaf (101) is cleared, and in Duct fittings only Bend
    /// (102) ends up checked.
    /// </summary>
    private void setValues(TreeItemVM item, List<int> partClasses)
    {
      TreeItemVM categoryItem = null;
      TreeItemVM subitem = null;

      var id = -1;

      // A null list leaves every check mark as it was, while an empty list clears every node
      // visited.
      if (partClasses != null)
      {
        if (item.Nodes.Count > 0)
        {

          foreach (TreeItemVM itemitem in item.Nodes)
          {
            categoryItem = itemitem;
            if (categoryItem == null)
              continue;

            // Each child is cleared first, so a check left over from an earlier call is removed
            // when its code is missing from the new list. For a group child, this clears the
            // group's own box before its leaves are set.
            categoryItem.IsChecked = false;

            if (categoryItem.Nodes.Count == 0)
            {
              id = (int)categoryItem.Id;
              if (partClasses.Contains(id))
              {
                categoryItem.IsChecked = true;
              }
            }
            else
            {
              foreach (TreeItemVM subitemitem in categoryItem.Nodes)
              {
                subitem = subitemitem;

                subitem.IsChecked = false;

                id = (int)subitem.Id;
                if (partClasses.Contains(id))
                {
                  subitem.IsChecked = true;
                }
              }
            }
          }
        }
        else
        {
          //Discipline id
          id = (int)item.Id;
          // A discipline without children is treated as a leaf and matched by its own Id. No
          // discipline built in createCategoryTree has this shape, since each one gets at least
          // one child.
          item.IsChecked = false;
          if (partClasses.Contains(id))
          {
            item.IsChecked = true;
          }
        }
      }
      System.GC.KeepAlive(this);
    }

    /// <summary>
    /// Public entry for pushing codes into the dialog. Nothing happens when the tree or the list is
    /// null; otherwise every non-null top-level item goes to the private overload, which does the
    /// clearing and matching. Codes that match no node are ignored.
    /// </summary>
    public void setValues(List<int> partClasses)
    {
      TreeItemVM categoryItem = null;

      if (selectionTree != null)
      {
        if (partClasses != null)
        {
          foreach (TreeItemVM itemitem in selectionTree.Items)
          {
            categoryItem = itemitem;
            if (categoryItem == null)
              continue;

            setValues(categoryItem, partClasses);
          }
        }
      }
    }

    /// <summary>
    /// Adds the codes of checked nodes under one discipline to partClasses, keeping what earlier
    /// disciplines already added. Only children whose own IsChecked is true are read, and
    /// getpartClasses expands each one into its own code or the codes of its checked leaves.
    /// Returns false only when the tree or the list is null, and true otherwise, even when nothing
    /// was added.
    /// </summary>
    private bool getValues(TreeItemVM item, List<int> partClasses)
    {
      TreeItemVM categoryItem = null;
      TreeItemVM subitem = null;

      int itemId = -1;

      if (selectionTree == null || partClasses == null)
      {
        return false;
      }
      if (item.Nodes.Count > 0)
      {
        foreach (TreeItemVM itemitem in item.Nodes)
        {
          categoryItem = itemitem;
          if (categoryItem == null)
            continue;

          // A group's leaves are collected only if the group node itself reports IsChecked. A
          // checked leaf under an unchecked group is not read by this loop.
          if (categoryItem.IsChecked)
          {
            List<int> ids = getpartClasses(categoryItem);
            foreach (int id in ids)
            {
              // The Contains test keeps each code at most once in the list that all disciplines
              // share during one getValues call.
              if (!partClasses.Contains(id))
              {
                partClasses.Add(id);
              }
            }
          }
        }
      }
      else
      {
        // A childless discipline contributes its own Id when checked, mirroring the leaf case in
        // setValues.
        if (item.IsChecked)
        {
          // Discipline ID
          itemId = (int)item.Id;
          if (!partClasses.Contains(itemId))
          {
            partClasses.Add(itemId);
          }
        }
      }
      System.GC.KeepAlive(this);
      // The true result means only that the inputs were usable, not that any code was found.
      return true;
    }

    /// <summary>
    /// Public entry for reading the dialog's result into a caller-owned list. The list is cleared
    /// first, even when the tree is null, so stale codes never survive a failed read. Returns false
    /// when the list or tree is null or when there is no non-null top-level item; otherwise it
    /// returns true. The list then holds each checked code once, in tree order. Example: with Duct
    /// fittings and its Bend leaf checked, plus the Pipes leaf checked, the list becomes [102,
    /// 321].
    /// </summary>
    public bool getValues(List<int> partClasses)
    {
      bool ret = false;
      TreeItemVM categoryItem = null;

      // The null-conditional call lets a null list reach the check below instead of throwing here.
      partClasses?.Clear();

      if (selectionTree == null || partClasses == null)
      {
        return ret;
      }

      foreach (TreeItemVM itemitem in selectionTree.Items)
      {
        categoryItem = itemitem;
        if (categoryItem == null)
          continue;

        // The |= operator turns the result true once any discipline has been processed. Later
        // items are still visited, because |= does not short-circuit.
        ret |= getValues(categoryItem, partClasses);
      }
      return ret;
    }


    /// <summary>
    /// Builds the fixed classification tree of five disciplines: Ventilation, Piping, Electrical,
    /// Accessories and Other. Each discipline holds either coded leaves or uncoded groups of coded
    /// leaves. Labels come from CRevString.localStr with an English fallback, and one key such as
    /// the one for Bend is reused under several groups. The numeric code passed as the last
    /// constructor argument differs per node. Each node is created with the tree and its parent,
    /// then added to the parent's Nodes explicitly, since the methods above walk Nodes.
    /// </summary>
    private TreeVM createCategoryTree()
    {
      TreeItemVM discipline = null;
      TreeVM categoryTree = null;
      TreeItemVM categoryItem = null;
      TreeItemVM subitem = null;

      // Disciplines are gathered here and assigned to categoryTree.Items only after the whole
      // structure has been built.
      List<TreeItemVM> allCategories = null;

      // Ventilation
      categoryTree = new TreeVM();
      allCategories = new List<TreeItemVM>();
      discipline = null;
      subitem = null;

      discipline = new TreeItemVM(categoryTree, null, CRevString.localStr(46424, "Ventilation"));
      allCategories.Add(discipline);

      // Ducts
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(46436, "Ducts"), 101);
      // Ducts carries code 101 and gets no children, so setValues and getpartClasses treat it as a
      // leaf directly under the discipline. Pipes (321), Drainage pipes (361), Cable trays (701),
      // Conduits (731), Fire seal (753) and the builders work opening node (852) follow the same
      // pattern.
      discipline.Nodes.Add(subitem);

      //Duct Fittings
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(46462, "Duct fittings"));
      // Duct fittings is created without a code; its coded children are what setValues checks and
      // getpartClasses reads.
      discipline.Nodes.Add(subitem);

      // From here, subitem refers to the group just added, so the following leaves attach beneath
      // it rather than beneath the discipline. Codes are not in ascending order (Plug 105 comes
      // before Reducer 104); display order follows this list, and matching is by value only.
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46464, "Bend"), 102));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46466, "Joint"), 103));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46468, "Plug"), 105));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46470, "Reducer"), 104));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46472, "S-part"), 111));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46474, "Tap"), 108));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46476, "T-Branch"), 106));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46478, "X-Branch"), 107));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46480, "Y-Branch"), 110));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46481, "N-Branch"), 112));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46483, "Distribution box"), 130));

      // Air terminals
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(46444, "Air Terminals"));
      discipline.Nodes.Add(subitem);
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46668, "Supply air terminals"), 201));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46446, "Outdoor supply air terminals"), 207));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46448, "Extract air terminals"), 202));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46450, "Outdoor exhaust air terminals"), 208));

      // Devices
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(4354, "Devices"));
      discipline.Nodes.Add(subitem);
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46678, "Fan"), 210));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46490, "Cooling beam"), 401));

      // Components
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(71232, "Components"));
      discipline.Nodes.Add(subitem);
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46454, "Flow dampers"), 203));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46456, "Fire dampers"), 204));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46458, "Silencers"), 205));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46744, "Access panels"), 211));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46460, "Other duct components"), 206));

      // Insulation
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(46492, "Duct insulation"));
      discipline.Nodes.Add(subitem);
      // The insulation leaves use the negative codes -2, -3 and -4, one per insulation group. They
      // pass the zero test in getpartClasses and are collected like any other code.
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46494, "Insulation"), -2));

      // PIPING
      discipline = new TreeItemVM(categoryTree, null, CRevString.localStr(46404, "Piping"));
      // The discipline variable is reassigned for each new top-level node; the previous one stays
      // reachable through allCategories.
      allCategories.Add(discipline);

      // Pipes
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(46500, "Pipes"), 321);
      discipline.Nodes.Add(subitem);

      //Pipe fittings
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(46518, "Pipe fittings"));
      discipline.Nodes.Add(subitem);
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46464, "Bend"), 322));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46466, "Joint"), 323));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46701, "Flange"), 329));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46468, "Plug"), 325));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46470, "Reducer"), 324));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46474, "Tap"), 328));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46476, "T-branch"), 326));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46478, "X-branch"), 327));

      // Drainage pipes
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(71234, "Drainage pipes"), 361);
      discipline.Nodes.Add(subitem);

      //Drainage fittings
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(71254, "Drainage fittings"));
      discipline.Nodes.Add(subitem);
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46464, "Bend"), 362));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46466, "Joint"), 363));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46468, "Plug"), 365));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46470, "Reducer"), 364));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46474, "Tap"), 368));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46476, "T-branch"), 366));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46478, "X-branch"), 367));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46481, "N-branch"), 370));

      // Devices
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(4354, "Devices"));
      discipline.Nodes.Add(subitem);
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46520, "Heating radiator"), 301));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46517, "Substation"), 317));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(69302, "Mixing unit"), 330));

      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46522, "Other pipe device"), 308));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46730, "Fan coil unit"), 402));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46528, "Water tap"), 309));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46534, "Sewer device"), 351));

      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(70902, "Water mixing valve"), 1301));

      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46530, "Hot water radiator"), 302));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(60702, "Chambers & Roof drains"), 353));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46726, "Gas device"), 421));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46430, "Sprinklers"), 310));

      // Components
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(71232, "Components"));
      discipline.Nodes.Add(subitem);
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46508, "Radiator valve"), 303));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46509, "Radiator connection set"), 1302));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46510, "Zone valve"), 304));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46512, "Stop valve"), 305));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46514, "Other valve"), 306));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46515, "3-port valve"), 320));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46519, "Venturi Valve"), 1303));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46516, "Other pipe component"), 307));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46732, "Manifold"), 318));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46538, "Sewer component"), 352));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46728, "Gas component"), 422));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46513, "Gas valve"), 1300));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(60802, "Pump"), 319));

      // Insulation
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(46524, "Pipe insulation"));
      discipline.Nodes.Add(subitem);
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46494, "Insulation"), -3));
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(71256, "Drainage insulation"));
      discipline.Nodes.Add(subitem);
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46494, "Insulation"), -4));

      // Electrical
      discipline = new TreeItemVM(categoryTree, null, CRevString.localStr(46434, "Electrical"));
      allCategories.Add(discipline);

      // Cable trays
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(46540, "Cable trays"), 701);
      discipline.Nodes.Add(subitem);
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(46704, "Cable tray fitting"));
      discipline.Nodes.Add(subitem);
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46464, "Bend"), 702));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(66814, "Vertical bend"), 707));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46466, "Joint"), 706));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46470, "Reducer"), 703));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46476, "T-branch"), 704));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46478, "X-branch"), 705));

      // Conduits
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(46544, "Conduits"), 731);
      discipline.Nodes.Add(subitem);
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(46546, "Conduit fitting"));
      discipline.Nodes.Add(subitem);
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46464, "Bend"), 732));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46466, "Joint"), 736));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46470, "Reducer"), 733));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46476, "T-branch"), 734));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46478, "X-branch"), 735));

      // Devices
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(4354, "Devices"));
      discipline.Nodes.Add(subitem);
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46550, "Switchboard / E"), 508));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46562, "Connection boxes / E"), 501));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46564, "Sockets / E"), 502));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46566, "Switches / E"), 503));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46574, "Luminaires"), 504));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46568, "Heaters / E"), 505));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46680, "Equipment / E"), 506));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46682, "Others / E"), 507));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46681, "Combination box / E"), 509));

      // Tele&data
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(21258, "Tele & data"));
      discipline.Nodes.Add(subitem);
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46666, "Main units / T, D"), 601));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46578, "Sub units / T, D"), 602));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46588, "Data sockets / T, D"), 603));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46580, "Devices / T, D"), 604));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46582, "Audio video etc. T, D"), 605));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46584, "Signal T, D"), 606));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46600, "Fire T, D"), 607));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46604, "Security T, D"), 608));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46672, "Other / T, D"), 609));

      // Building automation
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(71236, "Building automation"));
      discipline.Nodes.Add(subitem);
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46592, "Sub-stations and routers (BA)"), 650));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46556, "Controllers BA"), 651));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46594, "Probes and buttons BA"), 652));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46596, "Actuators BA"), 653));
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(46606, "Other BA points"), 654));

      // Cable routes
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(4352, "Cable routes"));
      discipline.Nodes.Add(subitem);
      subitem.Nodes.Add(new TreeItemVM(categoryTree, subitem, CRevString.localStr(70304, "Back boxes"), 510));

      // Accessories
      discipline = new TreeItemVM(categoryTree, null, CRevString.localStr(46435, "Accessories"));
      allCategories.Add(discipline);

      // Fire seal
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(46687, "Fire seal"), 753);
      discipline.Nodes.Add(subitem);

      // Other
      discipline = new TreeItemVM(categoryTree, null, CRevString.localStr(32006, "Other"));
      allCategories.Add(discipline);
      subitem = new TreeItemVM(categoryTree, discipline, CRevString.localStr(46688, "Provision for builders work opening"), 852);
      discipline.Nodes.Add(subitem);


      // Items is set once, after every discipline holds its children; setValues and getValues both
      // iterate this list.
      categoryTree.Items = allCategories;
      System.GC.KeepAlive(this);
      return categoryTree;
    }

    /// <summary>
    /// Expands one checked child of a discipline into codes, and always returns a new list, which
    /// is empty when categoryItem is null or unchecked. A childless node yields its own Id, and a
    /// group yields the Ids of its direct children that are checked. Example: a checked Pipe
    /// fittings group with Flange (329) and Tap (328) checked returns [329, 328].
    /// </summary>
    private List<int> getpartClasses(TreeItemVM categoryItem)
    {
      List<int> partClasses = null;
      int id = -1;

      TreeItemVM item = null;
      partClasses = new List<int>();

      if (categoryItem != null && categoryItem.IsChecked)
      {
        if (categoryItem.Nodes.Count == 0)
        {
          id = (int)categoryItem.Id;
          // An Id of zero is never added, whether it belongs to a leaf or to a group's child.
          if (id != 0)
          {
            if (!partClasses.Contains(id))
            {
              partClasses.Add(id);
            }
          }
        }
        else
        {
          foreach (TreeItemVM itemitem in categoryItem.Nodes)
          {
            item = itemitem;
            // Only checked direct children are read; deeper levels are not visited.
            if (item.IsChecked)
            {
              id = (int)item.Id;
              if (id != 0)
              {
                if (!partClasses.Contains(id))
                {
                  partClasses.Add(id);
                }
              }
            }
          }
        }
      }

      System.GC.KeepAlive(this);
      // The caller merges this list into its own, applying its own duplicate check.
      return partClasses;
    }
  }
}
