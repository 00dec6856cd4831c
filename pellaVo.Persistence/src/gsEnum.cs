using System;
using System.Collections.Generic;

namespace pellaVo.Persistence
{
  #region Enumeracion DataDomainInfoKind
  /// <summary>
  /// The numeric values are not in declaration order: Numeric_Custom is 20. Persisted values must
  /// keep their numbers, so new members need unused numbers rather than reordering.
  /// </summary>
  public enum DataDomainInfoKind
  {
    String = 0,
    Password = 1,
    Numeric_0_Dec = 2,
    Numeric_1_Dec = 3,
    Numeric_2_Dec = 4,
    Numeric_3_Dec = 5,
    Memo = 6,
    Date = 7,
    Time = 8,
    DateTime = 9,
    Image = 10,
    Numeric_Custom = 20,
    Percent_0_Dec = 11,
    Percent_1_Dec = 12,
    Percent_2_Dec = 13,
    Percent_3_Dec = 14,
    Money_0_Dec = 15,
    Money_1_Dec = 16,
    Money_2_Dec = 17,
    Money_3_Dec = 18,
    Boolean = 19,
    Domain = 21,
    Autoinc = 22
  }
  #endregion

  #region enumeracion DataDomainAlign
  /// <summary>
  /// The numbers may be stored, so members must not be renumbered.
  /// </summary>
  public enum DataDomainAlign
  {
    Left = 0,
    Center=1,
    Right=2
  } 
  #endregion

  #region Enumeracion DataDomainKind
  /// <summary>
  /// Source of a field's displayed value. The numbers may be stored, so keep them stable.
  /// </summary>
  public enum DataDomainKind
  {
    AsIs = 0,
    ColumnData = 1,
    ColumnStatic = 2,	// pintara el MostrarColumnaOriginal
    LookupData = 3,
    LookupStatic = 4
  }
  #endregion

  #region Enumeracion DataDomainViewMode
  /// <summary>
  /// Which value is shown, and in what order when both the converted and the original value appear.
  /// </summary>
  public enum DataDomainViewMode
  {
    Converted = 0,
    Original = 1,
    ConvertedOriginal = 2,
    OriginalConverted = 3
  }
  #endregion

  #region Enumeracion gsDataDomainLookUpKindEnum
  public enum gsDataDomainLookUpKindEnum
  {
    BBDD = 0,
    List = 1
  } 
  #endregion

  #region Enumeracion gsDataDomainLookUpValueStat
  /// <summary>
  /// Especifica si deben ser incluidos los registros de la tabla de busqueda en el campo de valores
  /// True = 1        : incluye los registros del lookup en el resultado de la consulta
  /// False = 2       : solo muestra los registros del lookup - no incluidos en el resultado de la consulta
  /// None  = 0       : no interviene en el resultado de la consulta
  /// </summary>
  public enum gsDataDomainLookUpValueStatEnum
  {
    None = 0,
    True = 1,
    False = 2
  }  
  #endregion



}
