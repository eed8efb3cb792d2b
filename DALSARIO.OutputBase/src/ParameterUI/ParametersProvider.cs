/*
 * Builds the tree of settings pages for a Parameter. Each ParameterTreeNode carries a display
 * name, an optional control factory bound to part of the parameter object, child nodes and an
 * optional enable rule. CreateParameterTree lays out the shared pages and asks the subclass for
 * the project pages. The dialog mirrors the result into its tree view and later finds nodes again
 * by their names.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

using DALSARIO.OutputBase.ParameterUI.ControlFactories;
using System.Diagnostics.CodeAnalysis;

namespace DALSARIO.OutputBase.ParameterUI
{
    public abstract class ParametersProvider
    {

        /// <summary>
        /// Page names as objects: the implicit string conversion lets them be passed wherever a
        /// node name is expected, and the protected constructor lets subclasses add more.
        /// </summary>
        public class NodeIdentifier
        {
            public static readonly NodeIdentifier ProjectInfo = new NodeIdentifier("Project Information");
            public static readonly NodeIdentifier Reporting = new NodeIdentifier("Reporting");
            public static readonly NodeIdentifier Text = new NodeIdentifier("Text");
            public static readonly NodeIdentifier Exporting = new NodeIdentifier("Exporting");

            readonly string displayName;

            protected NodeIdentifier(string displayName)
            {
                this.displayName = displayName;
            }

            public override string ToString() { return displayName; }

            public static implicit operator string(NodeIdentifier node)
            {
                return node.ToString();
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "We should remove this static version of the method anyway.")]
        public virtual ParameterTree CreateParameterTree(Parameters.Parameter para)
        {
            // Child order here is display order: ProjectInfo, then the subclass's project pages,
            // then Reporting with its Text child, then Exporting.
            var root = new ParameterTree();

            // Shared parameters
            // ProjectInfo
            root.Root.AddChild(new ParameterTreeNode(NodeIdentifier.ProjectInfo, new PropertyGridFactory(para.General)));

            // Project Parameters
            root.Root.AddChildren(this.CreateProjectParameterTree(para));

            // Reporting
            var reporting = new ParameterTreeNode(NodeIdentifier.Reporting, new PropertyGridFactory(para.Report));
            reporting.AddChild(new ParameterTreeNode(NodeIdentifier.Text, new TextStyleCollectionControlFactory(para.Report.TextStyles)));
            root.Root.AddChild(reporting);

            // Exporting
            var exporting = new ParameterTreeNode(NodeIdentifier.Exporting, new PropertyGridFactory(para.Export));
            root.Root.AddChild(exporting);

            return root;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "We should remove this static version of the method anyway.")]
        public abstract ParameterTree CreateProjectParameterTree(Parameters.Parameter para);

        public abstract ParameterTree CreateSharedParameterTree(Parameters.Parameter para);
    }


    public class ParameterTree
    {
        public ParameterTreeNode Root { get; private set; }

        public ParameterTree()
        {
            // The root has a null name and no factory; only its children and their descendants
            // become pages.
            Root = new ParameterTreeNode(null);
        }

        public IEnumerable<ParameterTreeNode> AllNodes
        {
            get
            {
                return Root.AllDescendants;
            }
        }
    }

    /// <remarks>This does not have a meaningful <c>Equals</c> method!?</remarks>
    public class ParameterTreeNode
    {

        public string Value { get; private set; }
        public List<ParameterTreeNode> Children { get; private set; }

        public List<ParameterTreeNode> AllDescendants
        {
            get
            {
                // Depth-first, with each parent before its children. For Reporting with child
                // Text, followed by Exporting, the order is Reporting, Text, Exporting. A new list
                // is built on each call.
                var result = new List<ParameterTreeNode>();
                foreach (var child in Children)
                {
                    result.Add(child);
                    result.AddRange(child.AllDescendants);
                }
                return result;
            }

        }

        public ParametersControlFactory Presenter { get; private set; }

        /// <summary>
        /// Placeholder nodes without a factory are never dirty.
        /// </summary>
        public bool IsDirty { get { return Presenter != null && Presenter.ContentEdited; } }

        /// <summary>
        /// Null means always enabled; the dialog evaluates it against its working copy when
        /// building the view and after each change.
        /// </summary>
        public Predicate<Parameters.Parameter> EnabledPredicate { get; set; }

        public ParameterTreeNode(string value, ParametersControlFactory presenter)
        {
            Value = value;
            Presenter = presenter;
            Children = new List<ParameterTreeNode>();
        }

        // for place holders without controls
        public ParameterTreeNode(string value)
        {
            Value = value;
            Presenter = null;
            Children = new List<ParameterTreeNode>();
        }

        public void AddChild(ParameterTreeNode node)
        {
            Children.Add(node);
            node.Parent = this;
        }

        /// <summary>
        /// Moves the other tree's top-level nodes under this node; that tree's root still lists
        /// them as children, but their Parent now points here.
        /// </summary>
        public void AddChildren(ParameterTree tree)
        {
            Children.AddRange(tree.Root.Children);
            tree.Root.Children.ForEach(node =>
            {
                node.Parent = this;
            });
        }

        public void InsertChild(int position, ParameterTreeNode node)
        {
            Children.Insert(position, node);
            node.Parent = this;
        }

        public void RemoveChild(string value)
        {
            ParameterTreeNode item = FindChild(value);
            Children.Remove(item);
            item.Parent = null;
        }

        public ParameterTreeNode FindChild(string value)
        {
            // Matches by exact name and returns the first hit or null, so sibling names must be
            // unique for the dialog's name-based lookup to reach the right node.
            return Children.FirstOrDefault(child => child.Value == value);
        }

        /// <summary>
        /// Set by AddChild, InsertChild and AddChildren and cleared by RemoveChild.
        /// </summary>
        public ParameterTreeNode Parent { get; private set; }
    }



}
