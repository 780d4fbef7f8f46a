using System;
using System.Collections.Generic;
using System.Linq;

namespace Key
{
	/// <summary>
	/// Un producto que una licencia puede activar. Los productos se registran con
	/// <see cref="SetProducts"/>; el identificador de cada uno es su posición en esa lista.
	/// </summary>
	public class ProductInformation
	{
    static List<ProductInformation> _products = new List<ProductInformation>();
    static ProductInformation _lite;

    readonly Func<string> _operationModeText;

    /// <summary>
    /// Inicalizar una instancia de <see cref="ProductInformation"/>
    /// </summary>
    /// <param name="code">Código del producto.</param>
    /// <param name="name">Nombre del producto.</param>
    /// <param name="operationMode">Modo de operación que activa el producto.</param>
    /// <param name="operationModeText">Obtiene el texto del modo de operación.</param>
    public ProductInformation(string code, string name, string operationMode, Func<string> operationModeText)
    {
      this.Code = code;
      this.Name = name;
      this.OperationMode = operationMode;
      this._operationModeText = operationModeText;
    }

    /// <summary>
    /// Código del producto.
    /// </summary>
    public string Code { get; }

    /// <summary>
    /// Nombre del producto.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Modo de operación que activa el producto.
    /// </summary>
    public string OperationMode { get; }

    /// <summary>
    /// Texto del modo de operación, obtenido en cada lectura.
    /// </summary>
    public string OperationModeText
    {
      get
      {
        return this._operationModeText?.Invoke() ?? this.OperationMode;
      }
    }

    /// <summary>
    /// Los productos registrados, en el orden de sus identificadores.
    /// </summary>
    public static IReadOnlyList<ProductInformation> Products
    {
      get
      {
        return _products;
      }
    }

    /// <summary>
    /// El primer producto registrado con el modo de operación Lite.
    /// </summary>
    public static ProductInformation Lite
    {
      get
      {
        return _lite;
      }
    }

    /// <summary>
    /// Registra los productos conocidos.
    /// </summary>
    /// <param name="liteOperationMode">Modo de operación del producto Lite.</param>
    /// <param name="products">Los productos; la posición de cada uno es su identificador.</param>
    public static void SetProducts(string liteOperationMode, ProductInformation[] products)
    {
      if (products == null) {
        throw new ArgumentNullException(nameof(products));
      }

      _products = products.ToList();
      _lite = _products.FirstOrDefault(p => string.Equals(p.OperationMode, liteOperationMode, StringComparison.Ordinal));
    }

    /// <summary>
    /// Obtiene el producto con el identificador <paramref name="id"/>.
    /// </summary>
    /// <exception cref="VeltebexInvalidLicenseKeyException">Ningún producto tiene ese identificador.</exception>
    public static ProductInformation FindById(ushort id)
    {
      if (id >= _products.Count) {
        throw new VeltebexInvalidLicenseKeyException(Strings.LicenseKey_IncorrectKeySoftware);
      }

      return _products[id];
    }

    /// <summary>
    /// El nombre del producto.
    /// </summary>
    public override string ToString()
    {
      return this.Name;
    }
  }
}
