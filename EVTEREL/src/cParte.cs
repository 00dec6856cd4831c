/*
 * Loads, saves, deletes, prints and previews cash-box reports ("partes"), each kept as one header
 * row plus its lines and payment rows in three tables keyed by box code and report number.
 * CreateDatabaseConnections must run first: it caches the active payment methods in
 * gds_FormasDePago, which the name lookups and the closing totals search by code, and it picks
 * ConnectionId for report and ticket-charge queries. Every other method opens its own data sources
 * from a concatenated SQL string, works on the loaded DataTable, then closes and destroys them.
 * PrintParte and PreviewParte compute identical totals and differ only in output.
 */
using pellaVo.Abstract;
using pellaVo.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using pellaVo.WPF;
using pellaVo.Persistence;
using pellaVo.Devices;
using pellaVo;
using System.Globalization;
using CustomPrinterLib;
using InterchangeDataLib;
using System.Runtime.Serialization;
using gsCore = pellaVo.gsCore;

namespace EVTEREL
{
	/// <summary>
	/// All members are static, so ConnectionId and the cached payment methods are shared by every
	/// caller in the process, and what CreateDatabaseConnections sets affects all later calls.
	/// </summary>
	public static class cParte
	{
		/// <summary>
		/// Active payment methods (Estado 'A', sorted by name) read from "main". Callers search it
		/// with Rows.Find and one normalized code, so its primary key is a single column. It is
		/// null before CreateDatabaseConnections and after CloseDatabaseConnections, and
		/// FillSpecialValues, FillParteParaCerrar and ReloadDatabaseConnections use it without a
		/// null check.
		/// </summary>
		public static gsGenericDataSource gds_FormasDePago;

		/// <summary>
		/// Connection name for the report tables and td_CobrosTicket. It is "main" until
		/// CreateDatabaseConnections switches it to "training" for a training user. Company, user
		/// and customer queries written in this class ignore it and always use "main".
		/// </summary>
		public static string ConnectionId = "main";

		/// <summary>
		/// Copy of the CLNT/IVASINO configuration value, refreshed by CreateDatabaseConnections and
		/// ReloadDatabaseConnections; the "S" initializer only holds until the first of those runs.
		/// </summary>
		public static string IVAINCLUIDO = "S";

		/// <summary>
		/// Sets up the shared state and must run before any method that searches payment methods.
		/// The training flag is read on every call, so ConnectionId follows the flag as it is at
		/// that moment.
		/// </summary>
		public static void CreateDatabaseConnections()
		{
			cParte.IVAINCLUIDO = gsConfigData.GetConfig("CLNT", "IVASINO");
			// The payment-method cache always reads from "main", even in training mode, because
			// its ConnectionId is fixed here and not taken from cParte.ConnectionId.
			gsGenericDataSource gsGenericDataSource = new gsGenericDataSource(Application.Current.MainWindow)
			{
				ConnectionId = "main",
				Query = "SELECT * FROM tm_MediosPago where Estado = 'A' order by Nombre"
			};
			cParte.gds_FormasDePago = gsGenericDataSource;
			cParte.gds_FormasDePago.ActivateDataConnection(false);
			// Only the report-table and ticket-charge queries follow this choice, so a training
			// user reads and writes partes on "training" while payment-method names still come
			// from "main".
			if (cCore._TrainingUsuario)
			{
				cParte.ConnectionId = "training";
			}
			else
			{
				cParte.ConnectionId = "main";
			}
		}

		/// <summary>
		/// Releases the cache and sets it to null. After this, any method that searches payment
		/// methods throws NullReferenceException until CreateDatabaseConnections runs again, and a
		/// second call here throws as well.
		/// </summary>
		public static void CloseDatabaseConnections()
		{
			cParte.gds_FormasDePago.CloseDataConnection();
			cParte.gds_FormasDePago.Destroy();
			cParte.gds_FormasDePago = null;
		}

		/// <summary>
		/// Rereads the configuration value and reloads the cached payment-method rows in place,
		/// keeping the same data source and ConnectionId; the cache must already exist.
		/// </summary>
		public static void ReloadDatabaseConnections()
		{
			cParte.IVAINCLUIDO = gsConfigData.GetConfig("CLNT", "IVASINO");
			cParte.gds_FormasDePago.DatabaseTable.BindingSource.ReloadData();
		}

		public static void ReloadDatabaseConnectionsMini()
		{
		}

		/// <summary>
		/// Removes a parte's header, lines and payments with three DELETE statements on the current
		/// ConnectionId, issued in that order as each source is activated. Example: Caja "01" and
		/// NumParte 15 give "... where Caja = '01' and Codigo = 15". The box code passes through
		/// gsCore.Normalize before it is quoted, and the number is appended with its default
		/// ToString. There is no try/catch, so an exception from any statement reaches the caller.
		/// </summary>
		public static void DeleteParte(gsParte parte)
		{
			gsGenericDataSource gsGenericDataSource = new gsGenericDataSource(Application.Current.MainWindow)
			{
				ConnectionId = cParte.ConnectionId,
				Query = string.Concat(new object[]
				{
					"DELETE FROM td_CabecerasParte where Caja = '",
					gsCore.Normalize(parte.GetCabecera().Caja),
					"' and Codigo = ",
					parte.GetCabecera().NumParte
				})
			};
			gsGenericDataSource.ActivateDataConnection(false);
			gsGenericDataSource gsGenericDataSource2 = new gsGenericDataSource(Application.Current.MainWindow)
			{
				ConnectionId = cParte.ConnectionId,
				Query = string.Concat(new object[]
				{
					"DELETE FROM td_LineasParte where CodigoCaja = '",
					gsCore.Normalize(parte.GetCabecera().Caja),
					"' and CodigoParte = ",
					parte.GetCabecera().NumParte
				})
			};
			gsGenericDataSource2.ActivateDataConnection(false);
			gsGenericDataSource gsGenericDataSource3 = new gsGenericDataSource(Application.Current.MainWindow)
			{
				ConnectionId = cParte.ConnectionId,
				Query = string.Concat(new object[]
				{
					"DELETE FROM td_MediosParte where CodigoCaja = '",
					gsCore.Normalize(parte.GetCabecera().Caja),
					"' and CodigoParte = ",
					parte.GetCabecera().NumParte
				})
			};
			gsGenericDataSource3.ActivateDataConnection(false);
			// The sources are released only after all three statements have been activated.
			gsGenericDataSource.CloseDataConnection();
			gsGenericDataSource.Destroy();
			gsGenericDataSource = null;
			gsGenericDataSource2.CloseDataConnection();
			gsGenericDataSource2.Destroy();
			gsGenericDataSource2 = null;
			gsGenericDataSource3.CloseDataConnection();
			gsGenericDataSource3.Destroy();
			gsGenericDataSource3 = null;
		}

		/// <summary>
		/// Writes a whole parte. The header is updated in place or inserted. All stored line and
		/// payment rows for the same box and number are removed and written again from the object,
		/// so rows that are no longer in the object disappear from the table. Returns true when
		/// every step completes. On any exception the error is shown with its stack trace, focus
		/// returns to the main window, and false is returned.
		/// </summary>
		public static bool SaveParte(gsParte parte)
		{
			bool result;
			try
			{
				// The three sources are each filtered to this parte, so their tables hold exactly
				// the rows to update or replace.
				gsGenericDataSource gsGenericDataSource = new gsGenericDataSource(Application.Current.MainWindow)
				{
					ConnectionId = cParte.ConnectionId,
					Query = string.Concat(new object[]
					{
						"SELECT * FROM td_CabecerasParte where Caja = '",
						gsCore.Normalize(parte.GetCabecera().Caja),
						"' and Codigo = ",
						parte.GetCabecera().NumParte
					})
				};
				gsGenericDataSource.ActivateDataConnection(false);
				gsGenericDataSource gsGenericDataSource2 = new gsGenericDataSource(Application.Current.MainWindow)
				{
					ConnectionId = cParte.ConnectionId,
					Query = string.Concat(new object[]
					{
						"SELECT * FROM td_LineasParte where CodigoCaja = '",
						gsCore.Normalize(parte.GetCabecera().Caja),
						"' and CodigoParte = ",
						parte.GetCabecera().NumParte
					})
				};
				gsGenericDataSource2.ActivateDataConnection(false);
				gsGenericDataSource gsGenericDataSource3 = new gsGenericDataSource(Application.Current.MainWindow)
				{
					ConnectionId = cParte.ConnectionId,
					Query = string.Concat(new object[]
					{
						"SELECT * FROM td_MediosParte where CodigoCaja = '",
						gsCore.Normalize(parte.GetCabecera().Caja),
						"' and CodigoParte = ",
						parte.GetCabecera().NumParte
					})
				};
				gsGenericDataSource3.ActivateDataConnection(false);
				// Rows are removed one at a time from the front, and MustRefreshData is called
				// after each removal; a parte with no stored lines skips the loop. No statement is
				// written here, so whether the removals persist depends on the data source.
				while (gsGenericDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
				{
					gsGenericDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows.Remove(gsGenericDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows[0]);
					gsGenericDataSource2.DatabaseTable.BindingSource.MustRefreshData();
				}
				while (gsGenericDataSource3.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
				{
					gsGenericDataSource3.DatabaseTable.BindingSource.TheDataTable.Rows.Remove(gsGenericDataSource3.DatabaseTable.BindingSource.TheDataTable.Rows[0]);
					gsGenericDataSource3.DatabaseTable.BindingSource.MustRefreshData();
				}
				bool flag = false;
				// Find searches by the table's primary key, box then number. A null result means
				// the parte is new, so flag marks that the row must be added instead of closed
				// with EndEdit.
				DataRow dataRow = gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[]
				{
					parte.GetCabecera().Caja,
					parte.GetCabecera().NumParte
				});
				if (dataRow == null)
				{
					flag = true;
					dataRow = gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.NewRow();
				}
				else
				{
					flag = false;
					dataRow.BeginEdit();
				}
				dataRow.SetField("Caja", parte.GetCabecera().Caja);
				dataRow.SetField("Codigo", parte.GetCabecera().NumParte);
				dataRow.SetField("FechaApertura", parte.GetCabecera().FechaApertura);
				dataRow.SetField("FechaCierre", parte.GetCabecera().FechaCierre);
				dataRow.SetField("UsuarioCierre", parte.GetCabecera().UsuarioCierre);
				dataRow.SetField("Estado", parte.GetCabecera().Estado);
				if (flag)
				{
					gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Add(dataRow);
				}
				else
				{
					dataRow.EndEdit();
				}
				// The header is committed before any line or payment row is added.
				gsGenericDataSource.DatabaseTable.BindingSource.MustRefreshData();
				foreach (gsParteLinea current in parte.GetLineasParte())
				{
					DataRow dataRow2 = gsGenericDataSource2.DatabaseTable.BindingSource.TheDataTable.NewRow();
					dataRow2.SetField("CodigoCaja", parte.GetCabecera().Caja);
					dataRow2.SetField("CodigoParte", parte.GetCabecera().NumParte);
					dataRow2.SetField("Linea", Convert.ToDecimal(current.Linea));
					dataRow2.SetField("FechaCreacion", current.FechaCreacion);
					dataRow2.SetField("UsuarioCreacion", current.UsuarioCreacion);
					dataRow2.SetField("Tipo", current.Tipo);
					dataRow2.SetField("Nombre", current.Nombre);
					dataRow2.SetField("ImporteTotal", current.ImporteTotal);
					// A header in state "D" forces every line to be stored as "D" whatever the
					// line's own state; any other header state keeps each line's Estado.
					if (parte.GetCabecera().Estado != "D")
					{
						dataRow2.SetField("Estado", current.Estado);
					}
					else
					{
						dataRow2.SetField("Estado", "D");
					}
					dataRow2.SetField("Analitica", current.Analitica);
					dataRow2.SetField("MedioPago", current.MedioPago);
					gsGenericDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows.Add(dataRow2);
				}
				gsGenericDataSource2.DatabaseTable.BindingSource.MustRefreshData();
				foreach (gsPartePago current2 in parte.GetPagosParte())
				{
					DataRow dataRow3 = gsGenericDataSource3.DatabaseTable.BindingSource.TheDataTable.NewRow();
					dataRow3.SetField("CodigoCaja", parte.GetCabecera().Caja);
					dataRow3.SetField("CodigoParte", parte.GetCabecera().NumParte);
					// Payment line numbers come from the position in GetPagosParte, starting at 0:
					// three payments are stored as 0, 1 and 2 whatever their own Linea values,
					// whereas rows in td_LineasParte keep each gsParteLinea's Linea.
					dataRow3.SetField("Linea", (decimal)parte.GetPagosParte().IndexOf(current2));
					dataRow3.SetField("MedioPago", current2.MedioPago);
					dataRow3.SetField("Divisa", current2.Divisa);
					dataRow3.SetField("Importe", current2.Importe);
					dataRow3.SetField("ImporteDivisa", current2.ImporteDivisa);
					dataRow3.SetField("Estado", current2.Estado);
					gsGenericDataSource3.DatabaseTable.BindingSource.TheDataTable.Rows.Add(dataRow3);
				}
				gsGenericDataSource3.DatabaseTable.BindingSource.MustRefreshData();
				gsGenericDataSource.CloseDataConnection();
				gsGenericDataSource.Destroy();
				gsGenericDataSource = null;
				gsGenericDataSource2.CloseDataConnection();
				gsGenericDataSource2.Destroy();
				gsGenericDataSource2 = null;
				gsGenericDataSource3.CloseDataConnection();
				gsGenericDataSource3.Destroy();
				gsGenericDataSource3 = null;
				result = true;
			}
			catch (Exception ex)
			{
				new gsAbstractMessage(null)
				{
					Kind = gsMessage.MensajeKind.Error,
					Message = ex.Message,
					StackTrace = ex.StackTrace
				}.Run(null);
				pellaVo.WPF.gsCore.FocusMain();
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Rebuilds a parte from the three tables for one box and number. It returns null both when
		/// no header matches and when any exception occurs (after showing the error), so the result
		/// alone does not tell the two apart. Lines and payments are read in Linea order, and user
		/// and payment-method names are filled in before the object is unfrozen.
		/// </summary>
		public static gsParte GetParteByCodigo(string caja, decimal codigo)
		{
			gsParte result;
			try
			{
				gsGenericDataSource gsGenericDataSource = new gsGenericDataSource(Application.Current.MainWindow)
				{
					ConnectionId = cParte.ConnectionId,
					Query = "SELECT * FROM td_CabecerasParte where Caja = '" + gsCore.Normalize(caja) + "' and Codigo = " + codigo
				};
				gsGenericDataSource.ActivateDataConnection(false);
				gsGenericDataSource gsGenericDataSource2 = new gsGenericDataSource(Application.Current.MainWindow)
				{
					ConnectionId = cParte.ConnectionId,
					Query = string.Concat(new object[]
					{
						"SELECT * FROM td_LineasParte where CodigoCaja = '",
						gsCore.Normalize(caja),
						"' and CodigoParte = ",
						codigo,
						" order by Linea"
					})
				};
				gsGenericDataSource2.ActivateDataConnection(false);
				gsGenericDataSource gsGenericDataSource3 = new gsGenericDataSource(Application.Current.MainWindow)
				{
					ConnectionId = cParte.ConnectionId,
					Query = string.Concat(new object[]
					{
						"SELECT * FROM td_MediosParte where CodigoCaja = '",
						gsCore.Normalize(caja),
						"' and CodigoParte = ",
						codigo,
						" order by Linea"
					})
				};
				gsGenericDataSource3.ActivateDataConnection(false);
				// The query has already limited the rows to this parte, so this primary-key
				// search, box then number, only tells whether a header exists.
				DataRow dataRow = gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Find(new object[]
				{
					caja,
					codigo
				});
				// On a miss all three sources are closed and destroyed before null is returned.
				if (dataRow == null)
				{
					gsGenericDataSource.CloseDataConnection();
					gsGenericDataSource.Destroy();
					gsGenericDataSource2.CloseDataConnection();
					gsGenericDataSource2.Destroy();
					gsGenericDataSource3.CloseDataConnection();
					gsGenericDataSource3.Destroy();
					result = null;
				}
				else
				{
					// Every value, including the names that FillSpecialValues adds, is assigned
					// between Freeze and UnFreeze.
					gsParte gsParte = new gsParte();
					gsParte.Freeze();
					gsParte.GetCabecera().Caja = dataRow.Field<string>("Caja");
					gsParte.GetCabecera().NumParte = dataRow.Field<decimal>("Codigo");
					gsParte.GetCabecera().FechaApertura = dataRow.Field<DateTime>("FechaApertura");
					// FechaCierre is read as nullable so a parte without a closing date loads.
					// FechaApertura and the other non-nullable Field<DateTime> and Field<decimal>
					// reads throw on a database null, which ends in the catch and a null result.
					gsParte.GetCabecera().FechaCierre = dataRow.Field<DateTime?>("FechaCierre");
					gsParte.GetCabecera().UsuarioCierre = dataRow.Field<string>("UsuarioCierre");
					gsParte.GetCabecera().Estado = dataRow.Field<string>("Estado");
					foreach (DataRow dataRow2 in gsGenericDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows)
					{
						gsParteLinea gsParteLinea = gsParte.AddLineaParte();
						gsParteLinea.Linea = Convert.ToInt32(dataRow2.Field<decimal>("Linea"));
						gsParteLinea.FechaCreacion = dataRow2.Field<DateTime>("FechaCreacion");
						gsParteLinea.Nombre = dataRow2.Field<string>("Nombre");
						gsParteLinea.UsuarioCreacion = dataRow2.Field<string>("UsuarioCreacion");
						// A null ImporteTotal becomes 0 instead of throwing from Field<decimal>.
						if (dataRow2.Field<decimal?>("ImporteTotal") != null)
						{
							gsParteLinea.ImporteTotal = dataRow2.Field<decimal>("ImporteTotal");
						}
						else
						{
							gsParteLinea.ImporteTotal = 0m;
						}
						gsParteLinea.Tipo = dataRow2.Field<string>("Tipo");
						gsParteLinea.Estado = dataRow2.Field<string>("Estado");
						gsParteLinea.Analitica = dataRow2.Field<string>("Analitica");
						gsParteLinea.MedioPago = dataRow2.Field<string>("MedioPago");
					}
					// Each payment row becomes a new gsPartePago added through the parte, in the
					// Linea order of the query.
					foreach (DataRow dataRow3 in gsGenericDataSource3.DatabaseTable.BindingSource.TheDataTable.Rows)
					{
						gsPartePago gsPartePago = gsParte.AddPagoParte();
						gsPartePago.MedioPago = dataRow3.Field<string>("MedioPago");
						gsPartePago.Importe = dataRow3.Field<decimal>("Importe");
						gsPartePago.Divisa = dataRow3.Field<string>("Divisa");
						gsPartePago.Importe = dataRow3.Field<decimal>("Importe");
						gsPartePago.ImporteDivisa = dataRow3.Field<decimal>("ImporteDivisa");
						gsPartePago.Estado = dataRow3.Field<string>("Estado");
					}
					gsGenericDataSource.CloseDataConnection();
					gsGenericDataSource.Destroy();
					gsGenericDataSource = null;
					gsGenericDataSource2.CloseDataConnection();
					gsGenericDataSource2.Destroy();
					gsGenericDataSource2 = null;
					gsGenericDataSource3.CloseDataConnection();
					gsGenericDataSource3.Destroy();
					gsGenericDataSource3 = null;
					cParte.FillSpecialValues(gsParte);
					gsParte.UnFreeze();
					result = gsParte;
				}
			}
			catch (Exception ex)
			{
				new gsAbstractMessage(null)
				{
					Kind = gsMessage.MensajeKind.Error,
					Message = ex.Message,
					StackTrace = ex.StackTrace
				}.Run(null);
				pellaVo.WPF.gsCore.FocusMain();
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Adds display values that are not stored with the parte: the closing user's name and
		/// photo from ts_Usuarios on "main", each payment's method name and image, and each line's
		/// method name. A payment whose method is not found is left unchanged. A line whose method
		/// is unknown or no longer active gets "N/A", because the cache holds only Estado 'A'
		/// methods.
		/// </summary>
		private static void FillSpecialValues(gsParte Parte)
		{
			// A parte without a closing user skips the user query, and an unknown user code leaves
			// the name and photo untouched.
			if (Parte.GetCabecera().UsuarioCierre != null)
			{
				gsGenericDataSource gsGenericDataSource = new gsGenericDataSource(Application.Current.MainWindow)
				{
					ConnectionId = "main",
					Query = "SELECT * FROM ts_Usuarios where Codigo = '" + gsCore.Normalize(Parte.GetCabecera().UsuarioCierre) + "'"
				};
				gsGenericDataSource.ActivateDataConnection(false);
				if (gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
				{
					Parte.GetCabecera().UsuarioCierre_Nombre = gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<string>("Nombre");
					Parte.GetCabecera().UsuarioCierre_Foto = gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<byte[]>("Imagen");
				}
				gsGenericDataSource.CloseDataConnection();
				gsGenericDataSource.Destroy();
				gsGenericDataSource = null;
			}
			foreach (gsPartePago current in Parte.GetPagosParte())
			{
				DataRow dataRow = cParte.gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows.Find(gsCore.Normalize(current.MedioPago));
				if (dataRow != null)
				{
					current.MedioPago_Nombre = dataRow.Field<string>("Nombre");
					current.MedioPago_Imagen = dataRow.Field<byte[]>("Imagen");
				}
			}
			foreach (gsParteLinea current2 in Parte.GetLineasParte())
			{
				DataRow dataRow2 = cParte.gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows.Find(gsCore.Normalize(current2.MedioPago));
				if (dataRow2 != null)
				{
					current2.MedioPagoNombre = dataRow2.Field<string>("Nombre");
				}
				else
				{
					current2.MedioPagoNombre = "N/A";
				}
			}
		}

		/// <summary>
		/// Returns the next report number for a box: the highest stored Codigo on the current
		/// connection plus one. Example: if the box's largest Codigo is 41 the result is 42. With
		/// no reports, MAX yields a null cell, num stays 0 and the result is 1. The method only
		/// reads, so the number is not held for the caller until SaveParte writes a header with it.
		/// </summary>
		public static decimal NextParte(string caja)
		{
			gsGenericDataSource gsGenericDataSource = new gsGenericDataSource(Application.Current.MainWindow)
			{
				ConnectionId = cParte.ConnectionId,
				Query = "SELECT max(Codigo) FROM td_CabecerasParte where Caja = '" + gsCore.Normalize(caja) + "'"
			};
			gsGenericDataSource.ActivateDataConnection(false);
			decimal num = 0m;
			if (gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
			{
				if (gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
				{
					num = 0m;
				}
				else
				{
					num = gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal>(0);
				}
			}
			num += 1m;
			gsGenericDataSource.CloseDataConnection();
			gsGenericDataSource.Destroy();
			gsGenericDataSource = null;
			return num;
		}

		/// <summary>
		/// Builds a ParteData for the parte and sends it to the configured receipt printer. With no
		/// printer device the totals are still computed, and a pending parte may still gain
		/// payments through FillParteParaCerrar, but nothing is printed.
		/// </summary>
		public static void PrintParte(gsParte parte, int TipoParte)
		{
			gsGenericDataSource gsGenericDataSource = new gsGenericDataSource(Application.Current.MainWindow)
			{
				ConnectionId = "main",
				Query = "SELECT * from t0_Empresa"
			};
			gsGenericDataSource.ActivateDataConnection(false);
			DataRow dataRow;
			if (gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
			{
				dataRow = gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0];
			}
			else
			{
				dataRow = null;
			}
			TemplateManager templateManager = null;
			templateManager = new TemplateManager();
			// A null device selects the default character table and template. Otherwise the device
			// supplies its character table, and Get_Command_Length picks the "57" or "dotmatrix"
			// template folder; any other value uses the default Parte.xml.
			gsDevicePRT gsDevicePRT = dDevices.LoadDevicePRT();
			if (gsDevicePRT == null)
			{
				templateManager.Init("xml\\InternationalChars.xml");
			}
			else
			{
				templateManager.Init(gsDevicePRT.Get_Command_Characters());
			}
			templateManager.DevicePRT = gsDevicePRT;
			if (gsDevicePRT == null)
			{
				templateManager.LoadTemplate("xml\\Parte.xml", "ES", "PruebaReceipt");
			}
			else
			{
				string commandLength = gsDevicePRT.Get_Command_Length();
				switch (commandLength)
				{
				case "57":
					templateManager.LoadTemplate("xml\\57mm\\Parte.xml", "ES", "PruebaReceipt");
					break;
				case "dotmatrix":
					templateManager.LoadTemplate("xml\\dotmatrix\\Parte.xml", "ES", "PruebaReceipt");
					break;
				default:
					templateManager.LoadTemplate("xml\\Parte.xml", "ES", "PruebaReceipt");
					break;
				}
			}
			ParteData parteData = new ParteData();
			parteData.BetType = "multiple";
			// Company fields, report number and dates are filled only when t0_Empresa has a row;
			// without one the template gets none of them. The logo is sent only while
			// cTicket.PRINTERINITIALIZED is false.
			if (dataRow != null)
			{
				if (!cTicket.PRINTERINITIALIZED)
				{
					parteData.Logotipo = dataRow.Field<byte[]>("Imagen");
					parteData.cargar_logotipo = "Yes";
				}
				else
				{
					parteData.Logotipo = null;
					parteData.cargar_logotipo = "No";
				}
				parteData.NombreFiscal = dataRow.Field<string>("NombreFiscal");
				parteData.NombreEmpresa = dataRow.Field<string>("NombreComercial");
				parteData.Direccion = dataRow.Field<string>("Direccion");
				parteData.Poblacion = dataRow.Field<string>("Poblacion");
				parteData.CPostal = dataRow.Field<string>("CPostal");
				parteData.Provincia = dataRow.Field<string>("Provincia");
				parteData.Telefono = dataRow.Field<string>("Telefono");
				parteData.Fax = dataRow.Field<string>("Fax");
				parteData.NIF = dataRow.Field<string>("NIF");
				// The number is zero-padded to seven digits, so 15 prints as 0000015.
				parteData.NumParte = parte.GetCabecera().NumParte.ToString("0000000");
				parteData.Fecha = parte.GetCabecera().FechaApertura.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
				parteData.Hora = parte.GetCabecera().FechaApertura.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
				// Only state "A" prints the closing date and time. FechaCierre.Value throws
				// InvalidOperationException if such a parte has no closing date.
				if (parte.GetCabecera().Estado == "A")
				{
					parteData.imprimir_fecha_cierre = "Yes";
					parteData.FechaCierre = parte.GetCabecera().FechaCierre.Value.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
					parteData.HoraCierre = parte.GetCabecera().FechaCierre.Value.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
				}
				else
				{
					parteData.imprimir_fecha_cierre = "No";
				}
			}
			// For a parte in state "P", the pending ticket charges are turned into "T" payments on
			// the passed object itself, so the caller's parte changes. Nothing is added if it
			// already has payments.
			if (parte.GetCabecera().Estado == "P")
			{
				cParte.FillParteParaCerrar(parte);
			}
			parteData.total_ventas = 0m;
			// Sales are the payments in state "T": one entry per payment, all summed into
			// total_ventas.
			foreach (gsPartePago current in parte.GetPagosParte())
			{
				if (current.Estado == "T")
				{
					ParteEntData parteEntData = new ParteEntData();
					parteEntData.medio_pago = current.MedioPago_Nombre;
					parteEntData.importe = current.Importe;
					parteData.AddVentas(parteEntData);
					parteData.total_ventas += current.Importe;
				}
			}
			parteData.total_ingresos_pagos = 0m;
			if (parte.GetLineasParte().Count > 0)
			{
				parteData.imprimir_lineas = "Yes";
				// Only lines in state "A" are listed. Type "P" lines print a negated amount and
				// lower total_ingresos_pagos. Type "I" lines raise it and may print a customer
				// name found through Analitica in tm_Clientes. A line of any other type is still
				// listed, carrying only its name. Example: one income of 50 and one payment of 20
				// give total_ingresos_pagos 30.
				foreach (gsParteLinea current2 in parte.GetLineasParte())
				{
					if (current2.Estado == "A")
					{
						ParteLinData parteLinData = new ParteLinData();
						parteLinData.nombre = current2.Nombre;
						if (current2.Tipo == "P")
						{
							parteLinData.tipo = gsLanguaje.GetLanguajeString("Pago");
							parteLinData.importe = -current2.ImporteTotal;
							parteLinData.imprimir_cliente = "No";
							parteLinData.cliente = null;
							parteData.total_ingresos_pagos -= current2.ImporteTotal;
						}
						else if (current2.Tipo == "I")
						{
							parteLinData.tipo = gsLanguaje.GetLanguajeString("Ingreso");
							parteLinData.importe = current2.ImporteTotal;
							parteLinData.imprimir_cliente = "No";
							parteLinData.cliente = null;
							if (current2.Analitica != "" && current2.Analitica != null)
							{
								gsGenericDataSource gsGenericDataSource2 = new gsGenericDataSource(Application.Current.MainWindow)
								{
									ConnectionId = "main",
									Query = "SELECT * FROM tm_Clientes where Codigo = '" + gsCore.Normalize(current2.Analitica) + "'"
								};
								gsGenericDataSource2.ActivateDataConnection(false);
								if (gsGenericDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
								{
									parteLinData.imprimir_cliente = "Yes";
									parteLinData.cliente = gsGenericDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<string>("Nombre");
								}
								gsGenericDataSource2.CloseDataConnection();
								gsGenericDataSource2.Destroy();
								gsGenericDataSource2 = null;
							}
							parteData.total_ingresos_pagos += current2.ImporteTotal;
						}
						parteData.AddLineas(parteLinData);
					}
				}
				// This breakdown by payment-method code covers every line whatever its state,
				// unlike the list above. The first line with a code creates its entry; "P"
				// subtracts and "I" adds, so a method with income 50 and payment 20 ends at 30,
				// while a line of another type only creates an entry at 0.
				foreach (gsParteLinea current3 in parte.GetLineasParte())
				{
					ParteEntDataPorMedio parteDataPorMedio = cParte.GetParteDataPorMedio(parteData, current3.MedioPago);
					if (parteDataPorMedio == null)
					{
						parteDataPorMedio = new ParteEntDataPorMedio();
						parteDataPorMedio.codigo_medio_pago = current3.MedioPago;
						parteDataPorMedio.medio_pago = current3.MedioPagoNombre;
						parteDataPorMedio.importe = 0m;
						parteData.AddLineasPorMedio(parteDataPorMedio);
					}
					if (current3.Tipo == "P")
					{
						parteDataPorMedio.importe -= current3.ImporteTotal;
					}
					else if (current3.Tipo == "I")
					{
						parteDataPorMedio.importe += current3.ImporteTotal;
					}
				}
			}
			else
			{
				parteData.imprimir_lineas = "No";
			}
			// Expected cash is sales plus net incomes: sales 100 and net 30 give total_caja 130.
			parteData.total_caja = parteData.total_ventas + parteData.total_ingresos_pagos;
			parteData.total_arqueo = 0m;
			// The count is taken only for state "A". Payments in state "A" are summed per method
			// name, not code, into Arqueos.
			if (parte.GetCabecera().Estado == "A")
			{
				parteData.imprimir_arqueo = "Yes";
				foreach (gsPartePago current4 in parte.GetPagosParte())
				{
					if (current4.Estado == "A")
					{
						bool flag = false;
						if (parteData.Arqueos != null)
						{
							// A new entry is added only when no existing one matches, so each name
							// appears at most once, and flag records whether the amount was
							// already merged.
							foreach (ParteEntData current5 in parteData.Arqueos)
							{
								if (current5.medio_pago == current4.MedioPago_Nombre)
								{
									current5.importe += current4.Importe;
									parteData.total_arqueo += current4.Importe;
									flag = true;
								}
							}
						}
						if (!flag)
						{
							ParteEntData parteEntData2 = new ParteEntData();
							parteEntData2.medio_pago = current4.MedioPago_Nombre;
							parteEntData2.importe = current4.Importe;
							parteData.AddArqueos(parteEntData2);
							parteData.total_arqueo += current4.Importe;
						}
					}
				}
			}
			else
			{
				parteData.imprimir_arqueo = "No";
			}
			// The difference is counted cash minus expected cash. With expected 130, a count of
			// 135 gives 5 and "Superávit de Caja", 125 gives -5 and "Déficit de Caja", and 130
			// gives "Caja Cuadrada". When the parte is not in state "A", total_arqueo stays 0, so
			// any positive expected cash reads as a deficit.
			parteData.total_resultado_arqueo = parteData.total_arqueo - parteData.total_caja;
			if (parteData.total_resultado_arqueo == 0m)
			{
				parteData.texto_resultado_arqueo = gsLanguaje.GetLanguajeString("Caja Cuadrada");
			}
			else if (parteData.total_resultado_arqueo > 0m)
			{
				parteData.texto_resultado_arqueo = gsLanguaje.GetLanguajeString("Superávit de Caja");
			}
			else
			{
				parteData.texto_resultado_arqueo = gsLanguaje.GetLanguajeString("Déficit de Caja");
			}
			if (gsDevicePRT != null)
			{
				CustomPrinterEngine customPrinterEngine;
				// A serial printer gets its speed, parity, data bits and stop bits from the device
				// settings; other connection kinds open by port alone. The port is closed and
				// disposed after printing.
				if (gsDevicePRT.ConnectionKind == gsEnum.DeviceConnectionKindEnum.Serial)
				{
					customPrinterEngine = new CustomPrinterEngine(gsDevicePRT.Port, gsEnum.BaudFromEnum(gsDevicePRT.PortSpeed), gsEnum.ParityFromEnum(gsDevicePRT.PortParity), gsEnum.BitsFromEnum(gsDevicePRT.PortBits), gsEnum.StopBitsFromEnum(gsDevicePRT.PortStopBits));
				}
				else
				{
					customPrinterEngine = new CustomPrinterEngine(gsDevicePRT.Port);
				}
				customPrinterEngine.DataToPrint = parteData;
				customPrinterEngine.Print(templateManager, "ES", "PruebaReceipt");
				gsDevicePRT.ClosePort();
				gsDevicePRT.DisposePort();
				gsDevicePRT = null;
			}
			gsGenericDataSource.CloseDataConnection();
			gsGenericDataSource.Destroy();
			gsGenericDataSource = null;
		}

		/// <summary>
		/// Builds the same ParteData as PrintParte, including the possible change to a pending
		/// parte, but renders it with CustomViewLib into on-screen items instead of sending it to a
		/// printer. It always uses the default character table and Parte.xml, whatever printer
		/// device is configured.
		/// </summary>
		public static List<gsGridViewItem> PreviewParte(gsParte parte, int TipoParte)
		{
			gsGenericDataSource gsGenericDataSource = new gsGenericDataSource(Application.Current.MainWindow)
			{
				ConnectionId = "main",
				Query = "SELECT * from t0_Empresa"
			};
			gsGenericDataSource.ActivateDataConnection(false);
			DataRow dataRow;
			if (gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
			{
				dataRow = gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0];
			}
			else
			{
				dataRow = null;
			}
			CustomViewLib.TemplateManager templateManager = null;
			ParteData parteData = new ParteData();
			string xmlSource;
			templateManager = new CustomViewLib.TemplateManager();
			xmlSource = "PruebaReceipt";
			templateManager.Init("xml\\InternationalChars.xml");
			templateManager.LoadTemplate("xml\\Parte.xml", "ES", xmlSource);
			parteData.BetType = "multiple";
			if (dataRow != null)
			{
				if (!cTicket.PRINTERINITIALIZED)
				{
					parteData.Logotipo = dataRow.Field<byte[]>("Imagen");
					parteData.cargar_logotipo = "Yes";
				}
				else
				{
					parteData.Logotipo = null;
					parteData.cargar_logotipo = "No";
				}
				parteData.NombreFiscal = dataRow.Field<string>("NombreFiscal");
				parteData.NombreEmpresa = dataRow.Field<string>("NombreComercial");
				parteData.Direccion = dataRow.Field<string>("Direccion");
				parteData.Poblacion = dataRow.Field<string>("Poblacion");
				parteData.CPostal = dataRow.Field<string>("CPostal");
				parteData.Provincia = dataRow.Field<string>("Provincia");
				parteData.Telefono = dataRow.Field<string>("Telefono");
				parteData.Fax = dataRow.Field<string>("Fax");
				parteData.NIF = dataRow.Field<string>("NIF");
				parteData.NumParte = parte.GetCabecera().NumParte.ToString("0000000");
				parteData.Fecha = parte.GetCabecera().FechaApertura.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
				parteData.Hora = parte.GetCabecera().FechaApertura.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
				if (parte.GetCabecera().Estado == "A")
				{
					parteData.imprimir_fecha_cierre = "Yes";
					parteData.FechaCierre = parte.GetCabecera().FechaCierre.Value.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
					parteData.HoraCierre = parte.GetCabecera().FechaCierre.Value.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
				}
				else
				{
					parteData.imprimir_fecha_cierre = "No";
				}
			}
			if (parte.GetCabecera().Estado == "P")
			{
				cParte.FillParteParaCerrar(parte);
			}
			parteData.total_ventas = 0m;
			foreach (gsPartePago current in parte.GetPagosParte())
			{
				if (current.Estado == "T")
				{
					ParteEntData parteEntData = new ParteEntData();
					parteEntData.medio_pago = current.MedioPago_Nombre;
					parteEntData.importe = current.Importe;
					parteData.AddVentas(parteEntData);
					parteData.total_ventas += current.Importe;
				}
			}
			parteData.total_ingresos_pagos = 0m;
			if (parte.GetLineasParte().Count > 0)
			{
				parteData.imprimir_lineas = "Yes";
				foreach (gsParteLinea current2 in parte.GetLineasParte())
				{
					if (current2.Estado == "A")
					{
						ParteLinData parteLinData = new ParteLinData();
						parteLinData.nombre = current2.Nombre;
						if (current2.Tipo == "P")
						{
							parteLinData.tipo = gsLanguaje.GetLanguajeString("Pago");
							parteLinData.importe = -current2.ImporteTotal;
							parteLinData.imprimir_cliente = "No";
							parteLinData.cliente = null;
							parteData.total_ingresos_pagos -= current2.ImporteTotal;
						}
						else if (current2.Tipo == "I")
						{
							parteLinData.tipo = gsLanguaje.GetLanguajeString("Ingreso");
							parteLinData.importe = current2.ImporteTotal;
							parteLinData.imprimir_cliente = "No";
							parteLinData.cliente = null;
							if (current2.Analitica != "" && current2.Analitica != null)
							{
								gsGenericDataSource gsGenericDataSource2 = new gsGenericDataSource(Application.Current.MainWindow)
								{
									ConnectionId = "main",
									Query = "SELECT * FROM tm_Clientes where Codigo = '" + gsCore.Normalize(current2.Analitica) + "'"
								};
								gsGenericDataSource2.ActivateDataConnection(false);
								if (gsGenericDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
								{
									parteLinData.imprimir_cliente = "Yes";
									parteLinData.cliente = gsGenericDataSource2.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<string>("Nombre");
								}
								gsGenericDataSource2.CloseDataConnection();
								gsGenericDataSource2.Destroy();
								gsGenericDataSource2 = null;
							}
							parteData.total_ingresos_pagos += current2.ImporteTotal;
						}
						parteData.AddLineas(parteLinData);
					}
				}
				foreach (gsParteLinea current3 in parte.GetLineasParte())
				{
					ParteEntDataPorMedio parteDataPorMedio = cParte.GetParteDataPorMedio(parteData, current3.MedioPago);
					if (parteDataPorMedio == null)
					{
						parteDataPorMedio = new ParteEntDataPorMedio();
						parteDataPorMedio.codigo_medio_pago = current3.MedioPago;
						parteDataPorMedio.medio_pago = current3.MedioPagoNombre;
						parteDataPorMedio.importe = 0m;
						parteData.AddLineasPorMedio(parteDataPorMedio);
					}
					if (current3.Tipo == "P")
					{
						parteDataPorMedio.importe -= current3.ImporteTotal;
					}
					else if (current3.Tipo == "I")
					{
						parteDataPorMedio.importe += current3.ImporteTotal;
					}
				}
			}
			else
			{
				parteData.imprimir_lineas = "No";
			}
			parteData.total_caja = parteData.total_ventas + parteData.total_ingresos_pagos;
			parteData.total_arqueo = 0m;
			if (parte.GetCabecera().Estado == "A")
			{
				parteData.imprimir_arqueo = "Yes";
				foreach (gsPartePago current4 in parte.GetPagosParte())
				{
					if (current4.Estado == "A")
					{
						bool flag = false;
						if (parteData.Arqueos != null)
						{
							foreach (ParteEntData current5 in parteData.Arqueos)
							{
								if (current5.medio_pago == current4.MedioPago_Nombre)
								{
									current5.importe += current4.Importe;
									parteData.total_arqueo += current4.Importe;
									flag = true;
								}
							}
						}
						if (!flag)
						{
							ParteEntData parteEntData2 = new ParteEntData();
							parteEntData2.medio_pago = current4.MedioPago_Nombre;
							parteEntData2.importe = current4.Importe;
							parteData.AddArqueos(parteEntData2);
							parteData.total_arqueo += current4.Importe;
						}
					}
				}
			}
			else
			{
				parteData.imprimir_arqueo = "No";
			}
			parteData.total_resultado_arqueo = parteData.total_arqueo - parteData.total_caja;
			if (parteData.total_resultado_arqueo == 0m)
			{
				parteData.texto_resultado_arqueo = gsLanguaje.GetLanguajeString("Caja Cuadrada");
			}
			else if (parteData.total_resultado_arqueo > 0m)
			{
				parteData.texto_resultado_arqueo = gsLanguaje.GetLanguajeString("Superávit de Caja");
			}
			else
			{
				parteData.texto_resultado_arqueo = gsLanguaje.GetLanguajeString("Déficit de Caja");
			}
			// Each created item becomes one row 260 wide. Text items are 18 high and carry their
			// text, font size and alignment; image items are 48 high and show the logo. ItemOrder
			// is the item's position in the engine's output.
			CustomViewLib.CustomViewEngine customViewEngine = new CustomViewLib.CustomViewEngine();
			customViewEngine.DataToPrint = parteData;
			List<CustomViewLib.TemplateCreatedItem> list = customViewEngine.Print(templateManager, "ES", xmlSource);
			gsGenericDataSource.CloseDataConnection();
			gsGenericDataSource.Destroy();
			gsGenericDataSource = null;
			List<gsGridViewItem> list2 = new List<gsGridViewItem>();
			foreach (CustomViewLib.TemplateCreatedItem current6 in list)
			{
				if (current6._Image == null)
				{
					gsGridViewItemLineaTicketView gsGridViewItemLineaTicketView = new gsGridViewItemLineaTicketView();
					gsGridViewItemLineaTicketView.BeginInit();
					gsGridViewItemLineaTicketView.Width = 260.0;
					gsGridViewItemLineaTicketView.Height = 18.0;
					gsGridViewItemLineaTicketView.ItemText = current6._AccessText.Text;
					// Only Left, Center and Right are mapped; Justify leaves the item's alignment
					// at its default.
					switch (current6._AccessText.TextAlignment)
					{
					case TextAlignment.Left:
						gsGridViewItemLineaTicketView.ItemTextAlignment = HorizontalAlignment.Left;
						break;
					case TextAlignment.Center:
						gsGridViewItemLineaTicketView.ItemTextAlignment = HorizontalAlignment.Center;
						break;
					case TextAlignment.Right:
						gsGridViewItemLineaTicketView.ItemTextAlignment = HorizontalAlignment.Right;
						break;
					}
					gsGridViewItemLineaTicketView.ItemFontSize = current6._AccessText.FontSize;
					gsGridViewItemLineaTicketView.ElementBackground = new SolidColorBrush(Colors.White);
					gsGridViewItemLineaTicketView.ItemCodigo = "";
					gsGridViewItemLineaTicketView.ItemOrder = list.IndexOf(current6);
					gsGridViewItemLineaTicketView.EndInit();
					list2.Add(gsGridViewItemLineaTicketView);
				}
				else
				{
					gsGridViewItemLineaTicketViewLogotipo gsGridViewItemLineaTicketViewLogotipo = new gsGridViewItemLineaTicketViewLogotipo();
					gsGridViewItemLineaTicketViewLogotipo.BeginInit();
					gsGridViewItemLineaTicketViewLogotipo.Width = 260.0;
					gsGridViewItemLineaTicketViewLogotipo.Height = 48.0;
					gsGridViewItemLineaTicketViewLogotipo.ElementBackground = new SolidColorBrush(Colors.White);
					gsGridViewItemLineaTicketViewLogotipo.ItemImage = current6._Image;
					gsGridViewItemLineaTicketViewLogotipo.ItemCodigo = "";
					gsGridViewItemLineaTicketViewLogotipo.ItemOrder = list.IndexOf(current6);
					gsGridViewItemLineaTicketViewLogotipo.EndInit();
					list2.Add(gsGridViewItemLineaTicketViewLogotipo);
				}
			}
			return list2;
		}

		/// <summary>
		/// Searches PD.LineasPorMedio in order for the first entry whose code equals medio by
		/// ordinal string comparison. It returns null when none matches, and callers take null as
		/// the signal to create an entry. A null medio matches an entry with a null code.
		/// </summary>
		public static ParteEntDataPorMedio GetParteDataPorMedio(ParteData PD, string medio)
		{
			ParteEntDataPorMedio result;
			foreach (ParteEntDataPorMedio current in PD.LineasPorMedio)
			{
				if (current.codigo_medio_pago == medio)
				{
					result = current;
					return result;
				}
			}
			result = null;
			return result;
		}

		public static void RenumerateLineas(gsParte parte, List<gsGridViewItem> lineas)
		{
		}

		/// <summary>
		/// Gives a parte that has no payments yet a set of "T" payments built from this box's
		/// ticket charges that are not yet assigned to a parte and not in state 'D'. The box code
		/// comes from configuration CAJA/CAJA and falls back to "01" when it is missing or empty.
		/// Charges with a Vale, with an unknown method, or whose method Tipo is "A" or "V" are left
		/// out.
		/// </summary>
		public static void FillParteParaCerrar(gsParte PARTE)
		{
			string text = gsConfigData.GetConfig("CAJA", "CAJA");
			if (text == null || text == "")
			{
				text = "01";
			}
			// Returning early when payments exist means repeated calls, such as from PrintParte
			// and then PreviewParte, do not add the charges twice.
			if (PARTE.GetPagosParte().Count > 0)
			{
				return;
			}
			gsGenericDataSource gsGenericDataSource = new gsGenericDataSource(Application.Current.MainWindow)
			{
				ConnectionId = cParte.ConnectionId,
				Query = "SELECT * FROM td_CobrosTicket where CajaCobro = '" + gsCore.Normalize(text) + "' and CajaParte is null and CodigoParte is null and Estado <> 'D' order by MedioPago asc"
			};
			gsGenericDataSource.ActivateDataConnection(false);
			string a = "";
			gsPartePago gsPartePago = new gsPartePago();
			// Rows come sorted by MedioPago, so the charges of one method are consecutive. The
			// variable a holds the last method started: a new payment is added only when the code
			// changes, and otherwise the amount goes to the current payment. Example: X 10, X 5, Y
			// 20 yield X 15 with Linea 0 and Y 20 with Linea 1.
			foreach (DataRow dataRow in gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.Rows)
			{
				// Field<string> returns null for a database null, so an empty Vale and a null Vale
				// are treated alike.
				if (dataRow.Field<string>("Vale") == "" || dataRow.IsNull("Vale"))
				{
					DataRow dataRow2 = cParte.gds_FormasDePago.DatabaseTable.BindingSource.TheDataTable.Rows.Find(gsCore.Normalize(dataRow.Field<string>("MedioPago")));
					bool flag = false;
					if (dataRow2 != null)
					{
						if (dataRow2.Field<string>("Tipo") == "A")
						{
							flag = true;
						}
						if (!flag && dataRow2.Field<string>("Tipo") != "V")
						{
							if (dataRow.Field<string>("MedioPago") != a)
							{
								gsPartePago = PARTE.AddPagoParte();
								gsPartePago.Estado = "T";
								// Linea is the new payment's 0-based position, read right after
								// AddPagoParte has appended it.
								gsPartePago.Linea = PARTE.GetPagosParte().Count - 1;
								gsPartePago.MedioPago = dataRow.Field<string>("MedioPago");
								if (dataRow2 != null)
								{
									gsPartePago.MedioPago_Nombre = dataRow2.Field<string>("Nombre");
									gsPartePago.MedioPago_Imagen = dataRow2.Field<byte[]>("Imagen");
								}
								a = gsPartePago.MedioPago;
							}
							gsPartePago.Importe += dataRow.Field<decimal>("Importe");
						}
					}
				}
			}
			gsGenericDataSource.CloseDataConnection();
			gsGenericDataSource.Destroy();
			gsGenericDataSource = null;
		}

		/// <summary>
		/// Assigns every unassigned ticket charge of this box to the parte by writing its box and
		/// number into CajaParte and CodigoParte, then calls MustRefreshData. Unlike
		/// FillParteParaCerrar, it does not filter by Estado or Vale. Afterwards these charges no
		/// longer match the "CajaParte is null" filters in FillParteParaCerrar and
		/// AjustaFechaInicioParte, so for the same parte those calls need to come before this one.
		/// </summary>
		public static void CerrarParte(gsParte PARTE)
		{
			string text = gsConfigData.GetConfig("CAJA", "CAJA");
			if (text == null || text == "")
			{
				text = "01";
			}
			gsGenericDataSource gsGenericDataSource = new gsGenericDataSource(Application.Current.MainWindow)
			{
				ConnectionId = cParte.ConnectionId,
				Query = "SELECT * FROM td_CobrosTicket where CajaCobro = '" + gsCore.Normalize(text) + "' and CajaParte is null and CodigoParte is null order by MedioPago asc"
			};
			gsGenericDataSource.ActivateDataConnection(false);
			foreach (DataRow current in gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.Rows)
			{
				current.BeginEdit();
				current.SetField("CajaParte", PARTE.GetCabecera().Caja);
				current.SetField("CodigoParte", PARTE.GetCabecera().NumParte);
				current.EndEdit();
			}
			gsGenericDataSource.DatabaseTable.BindingSource.MustRefreshData();
			gsGenericDataSource.CloseDataConnection();
			gsGenericDataSource.Destroy();
			gsGenericDataSource = null;
		}

		/// <summary>
		/// Sets the opening date to the earliest of three times: now, the oldest unassigned ticket
		/// charge of this box, and the oldest line creation time. Example: at 18:00, with the
		/// oldest charge at 09:15 and the first line at 08:40, FechaApertura becomes 08:40. With no
		/// charges and no lines, it becomes the current time.
		/// </summary>
		public static void AjustaFechaInicioParte(gsParte PARTE)
		{
			DateTime now = DateTime.Now;
			string text = gsConfigData.GetConfig("CAJA", "CAJA");
			if (text == null || text == "")
			{
				text = "01";
			}
			gsGenericDataSource gsGenericDataSource = new gsGenericDataSource(Application.Current.MainWindow)
			{
				IsReadOnly = true,
				ConnectionId = cParte.ConnectionId,
				Query = "SELECT * FROM td_CobrosTicket where CajaCobro = '" + gsCore.Normalize(text) + "' and CajaParte is null and CodigoParte is null order by FechaCreacion asc"
			};
			gsGenericDataSource.ActivateDataConnection(false);
			// Only the first row matters because the query sorts by FechaCreacion ascending. The
			// source is opened read-only.
			if (gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0 && gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<DateTime>("FechaCreacion") < now)
			{
				now = gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<DateTime>("FechaCreacion");
			}
			gsGenericDataSource.CloseDataConnection();
			gsGenericDataSource.Destroy();
			gsGenericDataSource = null;
			// This second DateTime.Now is taken later than the first, so when there are no lines
			// now2 is not earlier than now and the first value is kept.
			DateTime now2 = DateTime.Now;
			foreach (gsParteLinea current in PARTE.GetLineasParte())
			{
				if (current.FechaCreacion < now2)
				{
					now2 = current.FechaCreacion;
				}
			}
			if (now2 < now)
			{
				now = now2;
			}
			PARTE.GetCabecera().FechaApertura = now;
		}

		/// <summary>
		/// Prints one receipt for a single row, which must have Nombre, ImporteTotal and Analitica
		/// columns. The printed date and time are the current moment, not values from the row.
		/// Template selection and printer handling match PrintParte, using Recibo.xml.
		/// </summary>
		public static void PrintRecibo(DataRow RECIBO)
		{
			gsGenericDataSource gsGenericDataSource = new gsGenericDataSource(Application.Current.MainWindow)
			{
				ConnectionId = "main",
				Query = "SELECT * from t0_Empresa"
			};
			gsGenericDataSource.ActivateDataConnection(false);
			DataRow dataRow;
			if (gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
			{
				dataRow = gsGenericDataSource.DatabaseTable.BindingSource.TheDataTable.Rows[0];
			}
			else
			{
				dataRow = null;
			}
			TemplateManager templateManager = null;
			templateManager = new TemplateManager();
			gsDevicePRT gsDevicePRT = dDevices.LoadDevicePRT();
			if (gsDevicePRT == null)
			{
				templateManager.Init("xml\\InternationalChars.xml");
			}
			else
			{
				templateManager.Init(gsDevicePRT.Get_Command_Characters());
			}
			templateManager.DevicePRT = gsDevicePRT;
			if (gsDevicePRT == null)
			{
				templateManager.LoadTemplate("xml\\Recibo.xml", "ES", "PruebaReceipt");
			}
			else
			{
				string commandLength = gsDevicePRT.Get_Command_Length();
				switch (commandLength)
				{
				case "57":
					templateManager.LoadTemplate("xml\\57mm\\Recibo.xml", "ES", "PruebaReceipt");
					break;
				case "dotmatrix":
					templateManager.LoadTemplate("xml\\dotmatrix\\Recibo.xml", "ES", "PruebaReceipt");
					break;
				default:
					templateManager.LoadTemplate("xml\\Recibo.xml", "ES", "PruebaReceipt");
					break;
				}
			}
			ReceiptData receiptData = new ReceiptData();
			receiptData.BetType = "multiple";
			if (dataRow != null)
			{
				if (!cTicket.PRINTERINITIALIZED)
				{
					receiptData.Logotipo = dataRow.Field<byte[]>("Imagen");
					receiptData.cargar_logotipo = "Yes";
				}
				else
				{
					receiptData.Logotipo = null;
					receiptData.cargar_logotipo = "No";
				}
				receiptData.NombreFiscal = dataRow.Field<string>("NombreFiscal");
				receiptData.NombreEmpresa = dataRow.Field<string>("NombreComercial");
				receiptData.Direccion = dataRow.Field<string>("Direccion");
				receiptData.Poblacion = dataRow.Field<string>("Poblacion");
				receiptData.CPostal = dataRow.Field<string>("CPostal");
				receiptData.Provincia = dataRow.Field<string>("Provincia");
				receiptData.Telefono = dataRow.Field<string>("Telefono");
				receiptData.Fax = dataRow.Field<string>("Fax");
				receiptData.NIF = dataRow.Field<string>("NIF");
				receiptData.Fecha = DateTime.Now.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
				receiptData.Hora = DateTime.Now.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
			}
			receiptData.nombre_puesto = RECIBO.Field<string>("Nombre");
			receiptData.Total = RECIBO.Field<decimal>("ImporteTotal");
			// When cTicket.GetClienteByCodigo finds no customer, the customer block is marked not
			// to print and is filled with localized placeholder texts and strings of zeros.
			DataRow clienteByCodigo = cTicket.GetClienteByCodigo(RECIBO.Field<string>("Analitica"));
			if (clienteByCodigo != null)
			{
				receiptData.imprimir_cliente = "Yes";
				receiptData.nombre_cliente = clienteByCodigo.Field<string>("Nombre");
				receiptData.direccion_cliente = clienteByCodigo.Field<string>("Direccion");
				receiptData.poblacion_cliente = clienteByCodigo.Field<string>("Poblacion");
				receiptData.cpostal_cliente = clienteByCodigo.Field<string>("CPostal");
				receiptData.provincia_cliente = clienteByCodigo.Field<string>("Provincia");
				receiptData.nif_cliente = clienteByCodigo.Field<string>("NIF");
			}
			else
			{
				receiptData.imprimir_cliente = "No";
				receiptData.nombre_cliente = gsLanguaje.GetLanguajeString("Nombre del Cliente");
				receiptData.direccion_cliente = gsLanguaje.GetLanguajeString("Dirección del Cliente");
				receiptData.poblacion_cliente = gsLanguaje.GetLanguajeString("Población del Cliente");
				receiptData.cpostal_cliente = "00000";
				receiptData.provincia_cliente = gsLanguaje.GetLanguajeString("Provincia del Cliente");
				receiptData.nif_cliente = "000000000";
			}
			if (gsDevicePRT != null)
			{
				CustomPrinterEngine customPrinterEngine;
				if (gsDevicePRT.ConnectionKind == gsEnum.DeviceConnectionKindEnum.Serial)
				{
					customPrinterEngine = new CustomPrinterEngine(gsDevicePRT.Port, gsEnum.BaudFromEnum(gsDevicePRT.PortSpeed), gsEnum.ParityFromEnum(gsDevicePRT.PortParity), gsEnum.BitsFromEnum(gsDevicePRT.PortBits), gsEnum.StopBitsFromEnum(gsDevicePRT.PortStopBits));
				}
				else
				{
					customPrinterEngine = new CustomPrinterEngine(gsDevicePRT.Port);
				}
				customPrinterEngine.DataToPrint = receiptData;
				customPrinterEngine.Print(templateManager, "ES", "PruebaReceipt");
				gsDevicePRT.ClosePort();
				gsDevicePRT.DisposePort();
				gsDevicePRT = null;
			}
			gsGenericDataSource.CloseDataConnection();
			gsGenericDataSource.Destroy();
			gsGenericDataSource = null;
		}
	}
}
