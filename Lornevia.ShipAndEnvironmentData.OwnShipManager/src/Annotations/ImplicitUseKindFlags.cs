namespace Lornevia.ShipAndEnvironmentData.OwnShipManager.Annotations
{
    using System;
    
    /// <summary>
    /// The <see cref="ImplicitUseKindFlags"/>
    /// is the enumerated value type describing kind used for implicit use
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Combines Access, Assign and InstantiatedWithFixedConstructorSignature, so Default equals
        /// 1 | 2 | 4 = 7.
        /// </summary>
        Default                                  = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>
        /// Entity marked with this flag is accessed from code.
        /// </summary>
        Access                                   = 1,

        /// <summary>
        /// Entity marked with this flag is assigned in code.
        /// </summary>
        Assign                                   = 2,

        /// <summary>
        /// Entity marked with this flag is instantiated with a fixed constructor signature.
        /// That means, that the constructor guarantees a fixed number and types of parameters on which entity is being instantiated by container.
        /// By default, <see cref="ImplicitUseKindFlags.InstantiatedWithFixedConstructorSignature"/> implies
        /// <see cref="ImplicitUseKindFlags.Access"/>.
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>
        /// Entity marked with this flag is instantiated without a fixed constructor signature.
        /// That means, that the constructor can change the number of parameters and their types.
        /// <see cref="ImplicitUseKindFlags.InstantiatedNoFixedConstructorSignature"/> implies
        /// <see cref="ImplicitUseKindFlags.Access"/>.
        /// </summary>
        InstantiatedNoFixedConstructorSignature  = 8,
    }
}
