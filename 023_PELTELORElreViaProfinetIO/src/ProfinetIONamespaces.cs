// The plug-in's namespaces that the files name in using directives but take no type from.
namespace PELTELOR.ElreVia.ProfinetIO.GSDML { }
namespace PELTELOR.ElreVia.ProfinetIO.GSDML_Schema { }
namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter { }
namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter.Config { }
namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter.GSDData { }
namespace PELTELOR.ElreVia.ProfinetIO.IOLink { }
namespace PELTELOR.ElreVia.ProfinetIO.Topology { }
namespace PELTELOR.ElreVia.ProfinetIO.IRTPlanning { }
namespace PELTELOR.ElreVia.ProfinetIO.RecordDataEditor { }
namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices { }
namespace PELTELOR.ElreVia.ProfinetIO.NativeBridge { }
namespace PELTELOR.ElreVia.ProfinetIO.Tci.Prim { }
namespace PELTELOR.ElreVia.ProfinetIO.Tci.Tpf { }
namespace PELTELOR.ElreVia.ProfinetIO.IM { }
namespace PELTELOR.ElreVia.ProfinetIO.PNStructures { }
namespace PELTELOR.ElreVia.ProfinetIO.Util { }
