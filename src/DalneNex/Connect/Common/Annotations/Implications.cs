/*
 * Flag enums that say how an entity counts as implicitly used and whether that extends to its
 * members. Values are powers of two, so they combine bitwise.
 */
using System;

namespace DalneNex.Connect.Common.Annotations
{
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default is 1|2|4 = 7, which leaves out flag 8.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 1,
        Assign = 2,
        InstantiatedWithFixedConstructorSignature = 4,
        InstantiatedNoFixedConstructorSignature = 8
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 1,
        /// <summary>Members of entity marked with attribute are considered used.</summary>
        Members = 2,
        /// <summary>
        /// WithMembers is 1|2 = 3.
        /// </summary>
        WithMembers = Itself | Members
    }
}
