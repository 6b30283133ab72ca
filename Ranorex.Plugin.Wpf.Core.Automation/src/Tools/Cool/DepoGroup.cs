/*
 * Groups dependency objects as roots, plain members and leafs marked partial or complete, with an
 * optional leader taken from them. All of these are held through weak keys or a weak reference, so
 * the group does not keep elements alive. Each added root gets a read-only attached property that
 * points back to the group, and that is how TryGetGroup finds the group from an element. Ordered
 * enumeration walks depth first from the roots through logical and visual children, keeping only
 * members, and falls back to all members when no root remains. A full pass over MembersInOrder
 * also culls dead entries. The group's own handle comes from the DepoMap passed to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using Ranorex.Plugin.Wpf.Core.Collections;
using Ranorex.Plugin.Wpf.Core.Tools.Base;
using Contracts = Ranorex.Core.Contracts;

namespace Ranorex.Plugin.Wpf.Core.Tools.Cool
{
  internal sealed class DepoGroup : DependencyObject, IReadOnlyDepoGroup
  {
    #region Class Properties

    internal static readonly DependencyProperty RxGroupProperty;
    internal const string GroupAttribute = "Group";
    internal static readonly String GroupObjectAttributeName;
    /// <summary>
    /// The key is private, so only this class can write the read-only attached property; others
    /// read it through RxGroupProperty.
    /// </summary>
    private static readonly DependencyPropertyKey RxGroupKey;

    #endregion

    static DepoGroup()
    {
      GroupObjectAttributeName = DepoMapCore.RanorexDependencyPropertyPrefix + GroupAttribute;

      // The value type is DepoGroup and the owner is DependencyObject, so the property can be
      // attached to any element; an existing registration under the same name is reused.
      RxGroupKey = DepoHelper.RegisterRanorexDepoProperty(GroupObjectAttributeName, typeof (DepoGroup), typeof (DependencyObject));

      RxGroupProperty = RxGroupKey.DependencyProperty;
    }

    public DepoGroup(DepoMap map)
    {
      map.CheckNotNull("map");

      this.roots = new WeakKeyDictionary<DependencyObject, uint>();
      this.members = new WeakKeyDictionary<DependencyObject, Contracts.Unit>();
      this.leafs = new WeakKeyDictionary<DependencyObject, LeafType>();

      // The group is itself a DependencyObject, so it receives a Guid handle in the map like any
      // element.
      this.Handle = map.GetOrSetRanorexObjectId(this).Value;
    }

    #region IReadOnlyDepoGroup implementation

    public Guid Handle { get; private set; }

    public DependencyObject Leader
    {
      get
      {
        if (this.leader == null)
          return null;

        DependencyObject leaderElement;
        // The field is reset once its target has been collected, so later reads return null
        // straight away.
        if (!this.leader.TryGetTarget(out leaderElement))
          this.leader = null;

        return leaderElement;
      }
    }

    public IEnumerable<DependencyObject> Roots
    {
      get
      {
        // The query is deferred and sorts by insertion index: roots added as A and then B get 0
        // and 1, so A comes first whatever the dictionary order.
        return (from x in (from root in this.roots select root)
                orderby x.Value
                select x.Key);
      }
    }

    // includes roots
    public IEnumerable<DependencyObject> MembersInOrder
    {
      get
      {
        foreach (var member in GetAllMembersInOrder())
          yield return member;

        // Culling runs only when the caller enumerates to the end; stopping early skips it.
        ClearDeadValues();
      }
    }

    /// <summary>
    /// Signed elements are those created by adding roots, members and children of members;
    /// these are the only possible elements being added to the collection
    /// </summary>
    public IEnumerable<KeyValuePair<DependencyObject, LeafType>> Leafs
    {
      get
      {
        // Keeps only members that have a leaf entry and pairs each with its type, in member order.
        return MembersInOrder.Choose(x =>
                                    {
                                      LeafType leafType;
                                      return this.leafs.TryGetValue(x, out leafType) ? Pair.From(x, leafType).ToNullable() : null;
                                    });
      }
    }

    #endregion

    #region Public members

    public static DepoGroup TryGetGroup(DependencyObject depo)
    {
      // Only roots get this property, so a plain member or an outside element yields null.
      return depo.GetValue(RxGroupProperty) as DepoGroup;
    }

    public override string ToString()
    {
      var result = new StringBuilder();
      result.Append("DepoGroup ");
      result.Append(this.Leader);
      result.Append(" {");
      var isFirst = true;
      // Output looks like DepoGroup L {!'A', *'B'}: "!" marks a root, "*" marks a leaf, and the
      // leader is left out of the list.
      foreach (DependencyObject member in this.MembersInOrder.Except(new[] { this.Leader }))
      {
        if (isFirst)
          isFirst = false;
        else
          result.Append(", ");

        if (this.leafs.ContainsKey(member))
          result.Append("*");

        if (this.roots.ContainsKey(member))
          result.Append("!");

        result.Append("'");
        result.Append(member);
        result.Append("'");
      }

      result.Append("}");

      return result.ToString();
    }

    #endregion

    #region Add, Remove, SetLeader

    public void Clear()
    {
      // Live roots survive Clear and only dead root entries are dropped, while members, leafs and
      // the leader are removed entirely.
      this.roots.CullTheDead();
      this.members.Clear();
      this.leafs.Clear();
      this.leader = null;
    }

    public void ClearDeadValues()
    {
      this.roots.CullTheDead();
      this.members.CullTheDead();
      this.leafs.CullTheDead();

      DependencyObject leaderElement;

      // When leader is null, the comparison is null == false, which is false, so nothing changes.
      if (this.leader?.TryGetTarget(out leaderElement) == false)
        this.leader = null;
    }

    public bool Contains(DependencyObject value)
    {
      // A root is never copied into members, so both dictionaries must be checked.
      return this.roots.ContainsKey(value) || this.members.ContainsKey(value);
    }

    /// <summary>
    /// Adds elemnt as a new root element to this group
    /// </summary>
    /// <exception cref="ArgumentException">Thrown when element to add is
    /// a member or child of a member of the group</exception>
    public void AddRoot(DependencyObject depo)
    {
      // Adding an existing root succeeds and keeps its original index.
      if (!TryAddRoot(depo))
        throw new ArgumentException("Object must not be a member or child of any member", "depo");
    }

    public void AddDepo(DependencyObject depo)
    {
      // A root stays only in roots; Contains still finds it there.
      if (this.roots.ContainsKey(depo)) return;

      this.members[depo] = Contracts.Unit.Value;
    }

    public void AddPartialLeaf(DependencyObject depo)
    {
      AddDepo(depo);
      // A later call overwrites the type: partial followed by complete ends as complete.
      this.leafs[depo] = LeafType.Partial;
    }

    public void AddCompleteLeaf(DependencyObject depo)
    {
      AddDepo(depo);
      this.leafs[depo] = LeafType.Complete;
    }

    public void SetLeader(DependencyObject depo)
    {
      if (ReferenceEquals(null, depo))
      {
        this.leader = null;
        return;
      }

      // Null clears the leader; any other value must already be a root or member.
      if (!Contains(depo)) throw new ArgumentOutOfRangeException("depo", "Leader must be a member");

      this.leader = depo.ToWeakRef();
    }

    #endregion

    private IEnumerable<DependencyObject> GetAllMembersInOrder()
    {
      // The fresh sentinel acts as a virtual parent whose children are the start elements. Skip(1)
      // drops the sentinel from the output, and Distinct removes elements reached through more
      // than one parent.
      var sentinel = new DependencyObject();
      IEnumerable<DependencyObject> startElements = Roots;

      if (startElements.IsNullOrEmpty())
        startElements = from m in this.members select m.Key;

      // enumerate found elements
      return
        (from x in
           TreeWalker.WalkDepthFirst(sentinel,
                                     (x => ReferenceEquals(x.Current, sentinel)
                                             ? startElements
                                             : GetAllChildMembersOfElement(x.Current)))
         select x.Current).Skip(1).Distinct();
    }

    private IEnumerable<DependencyObject> GetAllChildMembersOfElement(DependencyObject element)
    {
      // Children come from both the logical and the visual tree and are filtered to members. A
      // member that lies only beneath a non-member is therefore not reached from the roots.
      return (LogicalHelper.GetChildren(element).Concat(VisualHelper.GetChildren(element))).Where(Contains).Distinct();
    }

    private bool IsRelativelyRoot(DependencyObject depo)
    {
      DependencyObject potentialParent = LogicalHelper.TryGetParent(depo),
                       potentialVisualParent = VisualHelper.TryGetParent(depo);

      // An element with neither parent counts as a root.
      if (potentialParent == null && potentialVisualParent == null)
        return true;

      // Otherwise one existing parent outside the group is enough: a logical parent in the group
      // plus a visual parent outside it gives true.
      return (potentialParent != null && !Contains(potentialParent))
             || (potentialVisualParent != null && !Contains(potentialVisualParent));
    }

    // tries to add depo as root, returns false if it's not possible
    private bool TryAddRoot(DependencyObject depo)
    {
      if (this.roots.ContainsKey(depo)) return true;

      if (!IsRelativelyRoot(depo)) return false;

      // The back-pointer is written first, so TryGetGroup works for every recorded root.
      depo.SetValue(RxGroupKey, this);
      this.roots[depo] = this.nextRootIdx++;

      return true;
    }

    #region Fields

    private readonly WeakKeyDictionary<DependencyObject, uint> roots;
    private readonly WeakKeyDictionary<DependencyObject, Contracts.Unit> members;
    private readonly WeakKeyDictionary<DependencyObject, LeafType> leafs;

    /// <summary>
    /// The index only grows, so roots that die leave gaps in the numbering but the order is kept.
    /// </summary>
    private uint nextRootIdx = 0;

    private WeakReference<DependencyObject> leader;

    #endregion
  }
}
