namespace Fenvetra.UI.WebControls.Layouts {
    using System;
    using System.Collections;


    /// <summary>Represents a collection of <see cref="ILayoutConstraint"/>s.</summary>
    public sealed class LayoutConstraintCollection : Fenvetra.Framework.IList {
        /// <summary><see cref="ArrayList"/> to hold constraints.</summary>
        ArrayList constraints = new ArrayList();


        /// <summary>Initializes a new instance of the <see cref="LayoutConstraintCollection"/> class.</summary>
        public LayoutConstraintCollection() {}


        /// <summary>Gets the number of constraints in the collection.</summary>
        /// <value>Gets the number of constraints in the collection.</value>
        /// <returns>The number of constraints in the collection.</returns>
        public int Count {
            get { return constraints.Count; }
        }


        /// <summary>Gets an <see cref="ILayoutConstraint"/> from the collection with the specified index.</summary>
        /// <value>Gets the a specified constraint.</value>
        /// <return>An <see cref="ILayoutConstraint"/> from the collection.</return>
        public ILayoutConstraint this[int index] {
            get { 
                // Checked here so a bad index always raises ArgumentOutOfRangeException; callers
                // such as FlowLayout test against Count first.
                if (index < 0 || index >= constraints.Count) throw new ArgumentOutOfRangeException();

                return (ILayoutConstraint) constraints[index];
            }
        }


        /// <summary>Adds an <see cref="ILayoutConstraint"/> to the collection.</summary>
        /// <param name="constraint">A <see cref="ILayoutConstraint"/> to be added.</param>
        public void Add(ILayoutConstraint constraint) {
            // Null is accepted and kept, so a null can hold a position open for content that needs
            // no constraint.
            constraints.Add(constraint);
        }


        /// <summary>Inserts an <see cref="ILayoutConstraint"/> in the collection at the specific index.</summary>
        /// <param name="index">The index where the <see cref="ILayoutConstraint"/> is to be placed.</param>
        /// <param name="constraint">The <see cref="ILayoutConstraint"/> to be inserted.</param>
        public void Insert(int index, ILayoutConstraint constraint) {
            // Index may run from 0 to Count; later constraints shift up one and pair with the next
            // content.
            constraints.Insert(index, constraint);
        }


        /// <summary>Removes the first occurrence of a specified <see cref="ILayoutConstraint"/> from the collection.</summary>
        /// <param name="constraint">The constraint to remove.</param>
        public void Remove(ILayoutConstraint constraint) {
            // Does nothing when the constraint is not present.
            constraints.Remove(constraint);
        }


        /// <summary>Removes a <see cref="ILayoutConstraint"/> from the specific index.</summary>
        /// <param name="index">The index where the item is to be removed.</param>
        public void RemoveAt(int index) {
            // Later constraints shift down one, changing which content each one applies to.
            constraints.RemoveAt(index);
        }
    }
}
