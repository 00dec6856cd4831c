namespace pellaVo.Persistence
{
  /// <summary>
  /// Process-wide shared state. The device catalogues and Puestos stay null until their Initialize
  /// methods run.
  /// </summary>
  public static class gsCore
  {
    // Esta variable indica si los precios de los productos incluyen o no el impuesto por defecto
    // forma parte del core del sistema constructor, en pellaVo.
    public static bool IVAINCLUIDO = true;

    public static gsDeviceModels DeviceModels_PRINTER;

    public static gsDeviceModels DeviceModels_VFD;

    public static gsDeviceModels DeviceModels_CASHDRAWER;

    public static gsDeviceModels DeviceModels_SCANNER;

    public static gsDeviceModels DeviceModels_TEF;

    public static gsDeviceModels DeviceModels_SCALE;

    public static gsDeviceModels DeviceModels_WAND;

    public static gsDeviceModels DeviceModels_NANO;

    #region Inicializa conjuntos de dispositivos
    /// <summary>
    /// Each call replaces every catalogue with a new empty one, discarding loaded models and any
    /// references held to the old ones.
    /// </summary>
    public static void InitializeDevices()
    {
      DeviceModels_PRINTER = new gsDeviceModels(gsEnum.DeviceKindEnum.PRT);

      DeviceModels_VFD = new gsDeviceModels(gsEnum.DeviceKindEnum.VFD);

      DeviceModels_CASHDRAWER = new gsDeviceModels(gsEnum.DeviceKindEnum.DRA);

      DeviceModels_SCANNER = new gsDeviceModels(gsEnum.DeviceKindEnum.SCN);

      DeviceModels_TEF = new gsDeviceModels(gsEnum.DeviceKindEnum.TEF);

      DeviceModels_SCALE = new gsDeviceModels(gsEnum.DeviceKindEnum.SCA);

      DeviceModels_WAND = new gsDeviceModels(gsEnum.DeviceKindEnum.WAN);

      DeviceModels_NANO = new gsDeviceModels(gsEnum.DeviceKindEnum.NNO);
    }
    #endregion

    #region Inicializacion de puestos
    public static gsPuestos Puestos;

    public static void InitializePuestos()
    {
      Puestos = new gsPuestos();
    } 
    #endregion

    #region Metodos auxiliares de soporte al catalogo de imagenes
    public delegate void AddImageToCatalogEvent(byte[] image);
    private static AddImageToCatalogEvent addImageToCatalog = null;
    public static event AddImageToCatalogEvent OnAddImageToCatalogEvent
    {
      add { addImageToCatalog += value; }
      remove { addImageToCatalog -= value; }
    }

    /// <summary>
    /// Metodo auxiliar que añade una imagen al catalogo de imagenes del objeto datasource propietario del editor de imagenes
    /// en el cual se produce la insercion de la imagen
    /// </summary>
    /// <param name="image"></param>
    public static void AddImageToCatalog(byte[] image)
    {
      // With no subscriber the image is dropped silently.
      if (addImageToCatalog != null)
      {
        addImageToCatalog(image);
      }
    } 
    #endregion
  
  }
}
