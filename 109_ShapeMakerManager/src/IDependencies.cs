/*
 * Contract AP.Deps fulfils: the shape maker repository and new shape loaders.
 */
using System.Collections.Generic;

namespace ShapeMakerManager
{
    internal interface IDependencies
    {
        IShapeMakerRepository ShapeMakerRepository { get; }
        IEnumerable<IShapeLoader> CreateShapeLoaders();
    }
}
