/*
 * Declares the Parameters enum, whose twenty members G through Z take implicit values 0 to 19.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.CANopenCommon
{
    public enum Parameters
    {
        G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }
}
