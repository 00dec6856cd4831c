/*
 * Moves single units of article and pack lines between tickets, renumbers ticket lines after the
 * grid changes, records sold units as stock movements, computes stock per article in the
 * background, answers small lookups, and builds credit notes. MoveLine handles Tipo "1" and "2"
 * lines. For a pack it calls MoverContenidoPack, which reads the pack definition and hands each
 * matching child line to MoveLinePack. DeshacerDivision calls MoveLine in a loop until the split
 * ticket is empty of those lines. ImputarStock writes a TK movement and then starts
 * ConsolidaStock, whose worker thread recomputes td_Stocks and returns a cStocksResult to the
 * completion handler on the calling side.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Data;
using System.ComponentModel;
using System.Linq;
using System.Data.SqlClient;
using pellaVo;
using pellaVo.Data;
using pellaVo.Persistence;
using pellaVo.WPF;
using pellaVo.Abstract;
using pellaVo.Devices;
using pellaVo.WebServer.Client;
using CustomPrinterLib;
using CustomViewLib;
using System.Drawing.Printing;
using gsCore = pellaVo.gsCore;

namespace EVTEREL
{
    public partial class zTicket
    {
        /// <summary>
        /// Gives each grid item its position in lineas as both Linea and ItemOrder, and points pack
        /// children at their pack's new number. It then numbers Tipo "4" lines after the highest
        /// position and moves lines with Estado "D" into a range counting up from 10000.
        /// </summary>
        public void RenumerateLineas(gsTicket ticket, List<gsGridViewItem> lineas)
        {
            // Counter for the high range: each line placed there takes the current value and
            // increments it, so numbers stay unique (10000, 10001, ...).
            int i_temp = 10000;
            // Holds the highest position assigned; starting at -1 means an empty lineas puts the
            // first Tipo "4" line at 0.
            int i_real = -1;
            List<KeyValuePair<gsTicketLinea, decimal>> repuntes = new List<KeyValuePair<gsTicketLinea, decimal>>();
            foreach (gsGridViewItem item in lineas)
            {
                if (lineas.IndexOf(item) >= 0)
                {
                    // Renumeramos las líneas pertenecientes a PACK
                    if (((gsGridViewItemLineaTicket)item).ItemTicketLinea.Tipo == "2")
                    {
                        // Pack children are matched before the pack's own Linea is overwritten
                        // below, because the match uses the pack's old number. The new number is
                        // applied after the loop. Example: a pack moving from 5 to 2 sets every
                        // child with PerteneceA 5 to 2.
                        foreach (gsTicketLinea tl in ticket.GetLineasTicket())
                        {
                            if (tl.PerteneceA == (decimal)((gsGridViewItemLineaTicket)item).ItemTicketLinea.Linea)
                            {
                                // The child is stored with the pack's new position, not changed
                                // yet.
                                repuntes.Add(new KeyValuePair<gsTicketLinea, decimal>(tl, (decimal)lineas.IndexOf(item)));
                            }
                        }
                    }

                    ((gsGridViewItemLineaTicket)item).ItemTicketLinea.Linea = lineas.IndexOf(item);
                    ((gsGridViewItemLineaTicket)item).ItemOrder = lineas.IndexOf(item);

                    // Keeps i_real as the maximum position seen, which the annotation numbering
                    // below continues from.
                    if (lineas.IndexOf(item) > i_real) { i_real = lineas.IndexOf(item); }
                }
                else
                {
                    ((gsGridViewItemLineaTicket)item).ItemTicketLinea.Linea = i_temp;
                    i_temp++;
                }
            }

            // Waiting until every pack has been matched keeps one pack's renumbered children from
            // being matched again by a later pack. Example: pack A at 5 moves to 2 while pack B
            // was at 2; writing A's children to 2 inside the loop would let B, checked later,
            // claim them as well.
            foreach (KeyValuePair<gsTicketLinea, decimal> rp in repuntes)
            {
                rp.Key.PerteneceA = rp.Value;
            }

            // El ultimo número no borrado + 1, recolocamos anotaciones
            i_real++;
            // Tipo "4" lines are numbered consecutively after the grid. Example: three grid items
            // get 0, 1 and 2, so i_real is 3 here and two annotations become 3 and 4.
            foreach (gsTicketLinea item in ticket.GetLineasTicket())
            {
                if (item.Tipo == "4")
                {
                    item.Linea = i_real;
                    i_real++;
                }
            }

            // Anotaciones marcadas para borrar
            foreach (gsTicketLinea item in ticket.GetLineasTicket())
            {
                // This pass runs after the annotation pass, so a Tipo "4" line with Estado "D"
                // ends in the 10000+ range and not after the grid.
                if (item.Estado == "D")
                {
                    item.Linea = i_temp;
                    i_temp++;
                }
            }
        }

        /// <summary>
        /// Moves exactly one unit of an article (Tipo "1") or pack (Tipo "2") line from
        /// TicketOrigen to TicketDestino. A null origin, a null destination, a null line or any
        /// other Tipo does nothing. Separar is only passed on to MoverContenidoPack.
        /// </summary>
        private void MoveLine(gsTicket TicketOrigen, gsTicket TicketDestino, gsTicketLinea sender, bool Separar)
        {
            gsTicketLinea Seleccionada = sender;
            gsTicketLinea LineaNueva = null;

            if (TicketOrigen != null && Seleccionada != null)
            {
                switch (Seleccionada.Tipo)
                {
                    case "1": // Artículo
                        if (TicketDestino != null)
                        {
                            LineaNueva = null;
                            // With consolidation on, the unit is added to an existing Tipo "1"
                            // destination line for the same article instead of creating a new line.
                            if (ConsolidarLineas())
                            {
                                LineaNueva = TicketDestino.GetLineaTicketByArticulo(Seleccionada.CodigoArticulo);
                                // Only a Tipo "1" line can take the unit. A line of another Tipo
                                // with the same article code is ignored, and the unit goes to a
                                // new line.
                                if (LineaNueva != null && LineaNueva.Tipo != "1")
                                {
                                    LineaNueva = null;
                                }
                            }

                            if (LineaNueva != null)
                            {
                                // Each batch of edits to one ticket is wrapped in Freeze and
                                // UnFreeze on that ticket.
                                TicketDestino.Freeze();
                                LineaNueva.Unidades++;
                                LineaNueva.UnidadesCocina++;
                                TicketDestino.UnFreeze();
                            }
                            else
                            {
                                TicketDestino.Freeze();
                                LineaNueva = TicketDestino.AddLineaTicket();
                                cTicket.zTicket.DuplicateLinea(Seleccionada, LineaNueva);
                                // The new line is numbered with the destination's line count as
                                // read after AddLineaTicket.
                                LineaNueva.Linea = TicketDestino.GetLineasTicket().Count;
                                // The copy always starts at one unit, because a single call moves
                                // only one unit, whatever the source line holds.
                                LineaNueva.Unidades = 1;
                                LineaNueva.UnidadesCocina = 1;
                                TicketDestino.UnFreeze();
                            }

                            TicketOrigen.Freeze();
                            Seleccionada.Unidades--;
                            Seleccionada.UnidadesCocina--;
                            TicketOrigen.UnFreeze();

                            // The origin line leaves its ticket only when its last unit has gone.
                            // A line with 3 units therefore needs three calls, and until then it
                            // keeps its place with the reduced count.
                            if (Seleccionada.Unidades == 0)
                            {
                                TicketOrigen.GetLineasTicket().Remove(Seleccionada);
                            }
                        }
                        break;
                    case "2": // Pack
                        if (TicketDestino != null)
                        {
                            LineaNueva = null;
                            if (ConsolidarLineas())
                            {
                                // Here a match is used without checking its Tipo, so any
                                // destination line with the same article code takes the unit.
                                LineaNueva = TicketDestino.GetLineaTicketByArticulo(Seleccionada.CodigoArticulo);
                            }
                            if (LineaNueva != null)
                            {
                                TicketDestino.Freeze();
                                LineaNueva.Unidades++;
                                LineaNueva.UnidadesCocina++;
                                TicketDestino.UnFreeze();
                            }
                            else
                            {
                                TicketDestino.Freeze();
                                LineaNueva = TicketDestino.AddLineaTicket();
                                cTicket.zTicket.DuplicateLinea(Seleccionada, LineaNueva);
                                LineaNueva.Linea = TicketDestino.GetLineasTicket().Count;
                                LineaNueva.Unidades = 1;
                                LineaNueva.UnidadesCocina = 1;
                                TicketDestino.UnFreeze();
                            }

                            TicketOrigen.Freeze();
                            Seleccionada.Unidades--;
                            Seleccionada.UnidadesCocina--;
                            TicketOrigen.UnFreeze();

                            // The children move after the pack unit has been placed, so LineaNueva
                            // can serve as their parent. The completeness check comes after, so it
                            // sees the children that just arrived. The origin pack is removed only
                            // after this, so its Linea can still be used to find its children.
                            MoverContenidoPack(TicketOrigen, TicketDestino, Seleccionada, LineaNueva, Separar);
                            if (cTicket.IsPackComplete(TicketDestino, LineaNueva))
                            {
                                LineaNueva.IsPackComplete = true;
                            }
                            else
                            {
                                LineaNueva.IsPackComplete = false;
                            }

                            if (Seleccionada.Unidades == 0)
                            {
                                TicketOrigen.GetLineasTicket().Remove(Seleccionada);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Moves one unit of a pack component (Tipo "3") line into TicketDestino; every other Tipo
        /// is ignored. A newly created copy is attached to LineaDestino through PerteneceA. When
        /// consolidation finds an existing line, that line's PerteneceA is left as it is.
        /// </summary>
        public void MoveLinePack(gsTicket TicketOrigen, gsTicket TicketDestino, gsTicketLinea LineaOrigen, gsTicketLinea LineaDestino, bool Separar)
        {
            gsTicketLinea Seleccionada = LineaOrigen;
            gsTicketLinea LineaNueva = null;

            if (TicketOrigen != null && Seleccionada != null)
            {
                switch (Seleccionada.Tipo)
                {
                    case "3": // Línea pack
                        if (TicketDestino != null)
                        {
                            LineaNueva = null;
                            if (ConsolidarLineas())
                            {
                                LineaNueva = TicketDestino.GetLineaTicketByArticulo(Seleccionada.CodigoArticulo);
                            }

                            if (LineaNueva != null)
                            {
                                TicketDestino.Freeze();
                                LineaNueva.Unidades++;
                                LineaNueva.UnidadesCocina++;
                                TicketDestino.UnFreeze();
                            }
                            else
                            {
                                TicketDestino.Freeze();
                                LineaNueva = TicketDestino.AddLineaTicket();
                                cTicket.zTicket.DuplicateLinea(Seleccionada, LineaNueva);
                                LineaNueva.Linea = TicketDestino.GetLineasTicket().Count;
                                // LineaDestino must not be null whenever a new line is created
                                // here, because its Linea becomes the parent number.
                                LineaNueva.PerteneceA = LineaDestino.Linea;
                                LineaNueva.Unidades = 1;
                                LineaNueva.UnidadesCocina = 1;
                                TicketDestino.UnFreeze();
                            }

                            TicketOrigen.Freeze();
                            Seleccionada.Unidades--;
                            Seleccionada.UnidadesCocina--;
                            TicketOrigen.UnFreeze();

                            if (Seleccionada.Unidades == 0)
                            {
                                TicketOrigen.GetLineasTicket().Remove(Seleccionada);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Looks up the pack's article and reads its pack groups from t0_PacksValores in Orden
        /// order. For each group it moves one unit of the first origin line with Tipo "3", Estado
        /// "A", the group's Codigo as GrupoPack and the pack's Linea as PerteneceA. If the article
        /// is not found, nothing moves.
        /// </summary>
        public void MoverContenidoPack(gsTicket TicketOrigen, gsTicket TicketDestino, gsTicketLinea LineaOrigen, gsTicketLinea LineaDestino, bool Separar)
        {
            DataRow drACT = null;
            drACT = cTicket.GetArticuloByCodigo(LineaOrigen.CodigoArticulo);

            if (drACT != null)
            {
                gsGenericDataSource gds_Pack = new gsGenericDataSource(Application.Current.MainWindow);
                gds_Pack.ConnectionId = "main";
                // The TipoPack value is passed through gsCore.Normalize before it is placed in the
                // query text.
                gds_Pack.Query = "SELECT * FROM t0_PacksValores where Codigo_Pack = '" + gsCore.Normalize(drACT.Field<string>("TipoPack")) + "' order by Orden";
                gds_Pack.ActivateDataConnection(false);

                foreach (DataRow row in gds_Pack.DatabaseTable.BindingSource.TheDataTable.Rows)
                {
                    // Because of the break right after the move, each group moves at most one
                    // unit. The break also stops enumerating a collection that MoveLinePack may
                    // just have removed a line from.
                    foreach (gsTicketLinea line in TicketOrigen.GetLineasTicket())
                    {
                        if (line.Tipo == "3" && line.GrupoPack == row.Field<string>("Codigo"))
                        {
                            if (line.PerteneceA == LineaOrigen.Linea && line.Estado == "A")
                            {
                                MoveLinePack(TicketOrigen, TicketDestino, line, LineaDestino, Separar);
                                break;
                            }
                        }
                    }
                }

                // The data source is closed and destroyed only when the article was found, since
                // it is created only then.
                gds_Pack.CloseDataConnection();
                gds_Pack.Destroy();
                gds_Pack = null;
            }
        }

        /// <summary>
        /// Moves every article and pack line of TicketNuevo back into TicketActual one unit at a
        /// time, then deletes TicketNuevo with any other line left in it. A null TicketNuevo does
        /// nothing.
        /// </summary>
        public void DeshacerDivision(gsTicket TicketActual, gsTicket TicketNuevo)
        {
            if (TicketNuevo == null)
            {
                return;
            }

            if (TicketNuevo != null)
            {
                // Always takes the first article or pack line. That line leaves the collection only
                // after its last unit has moved, so the loop repeats on it until it is gone.
                while (TicketNuevo.GetLineasTicket().Count > 0)
                {
                    gsTicketLinea linea = TicketNuevo.GetLineasTicket().Find(tl => tl.Tipo == "1" || tl.Tipo == "2");
                    // Once only lines of other types remain, the loop stops, and DeleteTicket
                    // removes them with the ticket.
                    if (linea == null) { break; }
                    MoveLine(TicketNuevo, TicketActual, linea, false);
                }

                DeleteTicket(TicketNuevo);
                TicketNuevo = null;
            }
        }

        /// <summary>
        /// Reads the CLNT/CONSOLIDARSINO setting on every call. Only the exact value "S" enables
        /// consolidation; null, empty or any other value disables it.
        /// </summary>
        public bool ConsolidarLineas()
        {
            string ConsolidarSINO = gsConfigData.GetConfig("CLNT", "CONSOLIDARSINO");
            if (ConsolidarSINO == "S")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the article, tax, price, discount, modifier, supplement, pack-group and kitchen
        /// fields. It does not copy Linea, Unidades, UnidadesCocina, PerteneceA or IsPackComplete,
        /// so callers set those afterwards, as the move methods do.
        /// </summary>
        public void DuplicateLinea(gsTicketLinea Origen, gsTicketLinea Destino)
        {
            Destino.Freeze();
            Destino.CodigoArticulo = Origen.CodigoArticulo;
            Destino.CodigoImpuesto = Origen.CodigoImpuesto; 
            Destino.Estado = Origen.Estado;
            Destino.FechaCreacion = Origen.FechaCreacion;
            Destino.ImagenArticulo = Origen.ImagenArticulo;
            Destino.ImporteArticulo = Origen.ImporteArticulo;
            Destino.NombreArticulo = Origen.NombreArticulo;
            Destino.Nombre = Origen.Nombre;
            Destino.PorcentajeDescuento = Origen.PorcentajeDescuento;
            Destino.PorcentajeIva = Origen.PorcentajeIva;
            Destino.PorcentajeRecargo = Origen.PorcentajeRecargo;
            Destino.Tarifa = Origen.Tarifa;
            Destino.UsuarioCreacion = Origen.UsuarioCreacion;
            Destino.Tipo = Origen.Tipo;
            Destino.Suplementos = Origen.Suplementos;
            Destino.Invitacion = Origen.Invitacion;
            Destino.Modificadores = Origen.Modificadores;
            Destino.GrupoPack = Origen.GrupoPack;
            Destino.GrupoPackNombre = Origen.GrupoPackNombre;
            Destino.TipoPack = Origen.TipoPack;
            Destino.TextoCocina = Origen.TextoCocina;
            Destino.UnFreeze();
        }

        /// <summary>
        /// Adds unidades to the article's sold count through cTicket.SetArticuloUVendidas. If that
        /// returns a row, it records the units in a TK movement keyed by caja, ticket number and
        /// article, then starts the stock recount. If it returns null, nothing is written and no
        /// recount runs.
        /// </summary>
        private void ImputarStock(string caja, decimal numero, DateTime fecha, string articulo, decimal unidades)
        {
            DataRow drACT = cTicket.SetArticuloUVendidas(articulo, unidades);

            if (drACT != null)
            {
                gsGenericDataSource gds = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
                gds.IsReadOnly = true;
                gds.ConnectionId = this.ConnectionId;

                gds.Query = "SELECT * FROM td_StocksMovimientos where Clase = 'TK' and Caja = '" + gsCore.Normalize(caja) + "' and NumeroDocumento = " + numero.ToString() + " and Articulo = '" + gsCore.Normalize(articulo) + "'";
                gds.ActivateDataConnection(false);

                // An existing movement for the same ticket and article is increased rather than
                // duplicated. Example: calls with 2 and then 1 leave a single row holding 3.
                if (gds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                {
                    DataRow drSTM = gds.DatabaseTable.BindingSource.TheDataTable.Rows[0];
                    drSTM.BeginEdit();
                    decimal idENT = drSTM.Field<decimal>("Unidades");
                    drSTM.SetField("Unidades", idENT + unidades);
                    drSTM.EndEdit();
                    gds.DatabaseTable.BindingSource.MustRefreshData();
                }
                else
                {
                    // With no existing movement, a new row is created with the normalized caja and
                    // article and the given date and units.
                    DataRow drSTM = gds.DatabaseTable.BindingSource.TheDataTable.NewRow();

                    drSTM.SetField<string>("Clase", "TK");
                    drSTM.SetField<string>("Caja", gsCore.Normalize(caja));
                    drSTM.SetField<decimal>("NumeroDocumento", numero);
                    drSTM.SetField<DateTime>("Fecha", fecha);
                    drSTM.SetField<string>("Articulo", gsCore.Normalize(articulo));
                    drSTM.SetField<decimal>("Unidades", unidades);
            
                    gds.DatabaseTable.BindingSource.TheDataTable.Rows.Add(drSTM);
                    gds.DatabaseTable.BindingSource.MustRefreshData();
                }

                gds.CloseDataConnection();
                gds.Destroy();
                gds = null;

                // Invocamos cálculo de stock en caché, desde última actualización
                ConsolidaStock(articulo);
            }
        }

        /// <summary>
        /// Creates a new BackgroundWorker on each call and keeps no reference to it, so recounts
        /// for several articles can run at once. The article code is passed as the worker argument.
        /// </summary>
        private void ConsolidaStock(string articulo)
        {
            BackgroundWorker theThread;

            theThread = new BackgroundWorker();
            theThread.WorkerSupportsCancellation = true;
            theThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(theThread_RunWorkerCompleted);
            theThread.DoWork += new DoWorkEventHandler(ConsolidaStockProc);

            theThread.RunWorkerAsync(articulo);
        }

        /// <summary>
        /// Forwards the recomputed stock to cTicket.ButtonArticuloStockProcedure only if the worker
        /// finished without error or cancellation and CLNT/STOCKENVENTA is "S". e.Result is the
        /// cStocksResult set at the end of ConsolidaStockProc.
        /// </summary>
        private void theThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null && !e.Cancelled && gsConfigData.GetConfig("CLNT", "STOCKENVENTA") == "S")
            {
                cTicket.ButtonArticuloStockProcedure(((cStocksResult)e.Result).Articulo, ((cStocksResult)e.Result).Unidades);
            }

            sender = null;
        }

        /// <summary>
        /// Runs on the worker thread. It takes the latest IN movement date for the article as a
        /// starting point, adds IN and AC units from that date onward, subtracts TK units, and
        /// writes the total to td_Stocks. Example: IN 50 on the latest date, AC 5 and TK 12
        /// afterwards give 50 + 5 - 12 = 43.
        /// </summary>
        private void ConsolidaStockProc(object sender, DoWorkEventArgs e)
        {
            string articulo = (string)e.Argument;
            // If the article has no IN movement, this early default stays, and the sums below
            // cover all of the article's movements.
            DateTime refresh = new DateTime(1980, 1, 1, 0, 0, 0);
            decimal unidades = 0;

            gsGenericDataSource gds = new gsGenericDataSource(null);
            gds.IsReadOnly = true;
            gds.ConnectionId = this.ConnectionId;

            gds.Query = "SELECT max(Fecha) FROM td_StocksMovimientos where Articulo = '" + gsCore.Normalize(articulo) + "' and Clase = 'IN'";
            gds.ActivateDataConnection(false);
            if (gds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0 && !gds.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
            {
                // The date stays at its default when max() returns NULL, which is what happens
                // with no matching rows.
                DateTime? value = gds.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<DateTime?>(0);
                if (value != null)
                {
                    refresh = (DateTime)value;
                }
            }
            gds.CloseDataConnection();
            gds.Destroy();
            gds = null;

            gds = new gsGenericDataSource(null);
            gds.IsReadOnly = true;
            gds.ConnectionId = this.ConnectionId;

            // Fecha >= refresh includes the IN rows dated exactly at the latest IN date, so every
            // IN posted at that moment counts. The date is written as yyyy-MM-dd HH:mm:ss.
            gds.Query = "SELECT convert(numeric(18,3), sum(Unidades)) FROM td_StocksMovimientos where Articulo = '" + gsCore.Normalize(articulo) + "' and Clase = 'IN' and Fecha >= '" + refresh.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            gds.ActivateDataConnection(false);
            if (gds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0 && !gds.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
            {
                decimal? value = gds.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal?>(0);
                if (value != null)
                {
                    unidades += (decimal)value;
                }
            }
            gds.CloseDataConnection();
            gds.Destroy();
            gds = null;

            gds = new gsGenericDataSource(null);
            gds.IsReadOnly = true;
            gds.ConnectionId = this.ConnectionId;

            // AC movements are added with their stored sign.
            gds.Query = "SELECT convert(numeric(18,3), sum(Unidades)) FROM td_StocksMovimientos where Articulo = '" + gsCore.Normalize(articulo) + "' and Clase = 'AC' and Fecha >= '" + refresh.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            gds.ActivateDataConnection(false);
            if (gds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0 && !gds.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
            {
                decimal? value = gds.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal?>(0);
                if (value != null)
                {
                    unidades += (decimal)value;
                }
            }
            gds.CloseDataConnection();
            gds.Destroy();
            gds = null;

            gds = new gsGenericDataSource(null);
            gds.IsReadOnly = true;
            gds.ConnectionId = this.ConnectionId;

            // TK units, which ImputarStock stores as sold quantities, are subtracted.
            gds.Query = "SELECT convert(numeric(18,3), sum(Unidades)) FROM td_StocksMovimientos where Articulo = '" + gsCore.Normalize(articulo) + "' and Clase = 'TK' and Fecha >= '" + refresh.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            gds.ActivateDataConnection(false);
            if (gds.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0 && !gds.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
            {
                decimal? value = gds.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<decimal?>(0);
                if (value != null)
                {
                    unidades -= (decimal)value;
                }
            }
            gds.CloseDataConnection();
            gds.Destroy();
            gds = null;

            gds = new gsGenericDataSource(null);
            gds.IsReadOnly = true;
            gds.ConnectionId = this.ConnectionId;

            gds.Query = "SELECT * FROM td_Stocks where Articulo = '" + gsCore.Normalize(articulo) + "'";
            gds.ActivateDataConnection(false);
            // Inserts a td_Stocks row for an article not yet there; otherwise it overwrites
            // Unidades with the new total rather than adding to it.
            if (gds.DatabaseTable.BindingSource.TheDataTable.Rows.Count <= 0)
            {
                DataRow tupla = gds.DatabaseTable.BindingSource.TheDataTable.NewRow();
                tupla.SetField<string>("Articulo", articulo);
                tupla.SetField<decimal>("Unidades", unidades);

                gds.DatabaseTable.BindingSource.TheDataTable.Rows.Add(tupla);
            }
            else
            {
                DataRow tupla = gds.DatabaseTable.BindingSource.TheDataTable.Rows[0];
                tupla.BeginEdit();
                tupla.SetField<decimal>("Unidades", unidades);
                tupla.EndEdit();
            }
            gds.DatabaseTable.BindingSource.MustRefreshData();

            gds.CloseDataConnection();
            gds.Destroy();
            gds = null;

            // The result carries the article and total to the completion handler.
            cStocksResult rslt = new cStocksResult();
            rslt.Articulo = articulo;
            rslt.Unidades = unidades;

            e.Result = rslt;
        }

        /// <summary>
        /// Counts ticket headers created since the start of the current day and returns that count
        /// plus one. Example: 7 tickets so far today returns 8; none, or a NULL count, returns 1.
        /// </summary>
        public int NumeroTicketsDiario()
        {
            gsGenericDataSource gds_numticket;
            DateTime timeRef;
            int numticket;

            timeRef = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);

            gds_numticket = new gsGenericDataSource(Application.Current.MainWindow);
            gds_numticket.ConnectionId = this.ConnectionId;
            gds_numticket.Query = "SELECT count(Codigo) FROM td_CabecerasTicket where FechaCreacion >= '" + timeRef.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            gds_numticket.ActivateDataConnection(false);

            numticket = 0;
            if (gds_numticket.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                if (gds_numticket.DatabaseTable.BindingSource.TheDataTable.Rows[0].IsNull(0))
                {
                    numticket = 0;
                }
                else
                {
                    numticket = gds_numticket.DatabaseTable.BindingSource.TheDataTable.Rows[0].Field<int>(0);
                }
            }

            numticket++;

            gds_numticket.CloseDataConnection();
            gds_numticket.Destroy();
            gds_numticket = null;

            return numticket;
        }

        /// <summary>
        /// Returns the customer Codigo for a card, or an empty string when cTicket finds no
        /// customer.
        /// </summary>
        public string GetClienteByTarjeta(string tarjeta)
        {
            DataRow drCTE = cTicket.GetClienteByTarjeta(tarjeta);
            if (drCTE != null)
            {
                return drCTE.Field<string>("Codigo");
            }

            return "";
        }

        /// <summary>
        /// Searches the users table already loaded in cTicket.gds_Usuarios with a DataTable.Select
        /// filter on CodigoTarjeta, without querying the database. It returns the first match's
        /// Codigo, or an empty string.
        /// </summary>
        public string GetEmpleadoByTarjeta(string tarjeta)
        {
            DataRow[] drs = cTicket.gds_Usuarios.DatabaseTable.BindingSource.TheDataTable.Select("CodigoTarjeta = '" + gsCore.Normalize(tarjeta) + "'");
            if (drs.Count() > 0)
            {
                return drs[0].Field<string>("Codigo");
            }

            return "";
        }

        /// <summary>
        /// Adds one to Impresiones on the header matching caja and codigo; with no matching row
        /// nothing changes. Any exception is swallowed, so a failure here does not interrupt the
        /// print flow that calls it.
        /// </summary>
        public void IncNumImpresiones(string caja, decimal codigo)
        {
            try
            {
                gsGenericDataSource gds_i = new gsGenericDataSource(Application.Current.MainWindow);
                gds_i.ConnectionId = this.ConnectionId;
                gds_i.Query = "SELECT * FROM td_CabecerasTicket where Caja = '" + gsCore.Normalize(caja) + "' and Codigo = " + codigo.ToString();
                gds_i.ActivateDataConnection(false);

                if (gds_i.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
                {
                    DataRow drCTK = gds_i.DatabaseTable.BindingSource.TheDataTable.Rows[0];
                    decimal imp = drCTK.Field<decimal>("Impresiones");

                    drCTK.BeginEdit();
                    drCTK.SetField("Impresiones", imp + 1);
                    drCTK.EndEdit();

                    gds_i.DatabaseTable.BindingSource.MustRefreshData();
                }

                gds_i.CloseDataConnection();
                gds_i.Destroy();
                gds_i = null;
            }
            catch
            {
            }
        }

        /// <summary>
        /// An article whose Tipo is "2" returns false without a query. Any other article, including
        /// one not found, returns true only if tm_ArticulosModificadores has a row for its code.
        /// The data source is closed on both return paths.
        /// </summary>
        public bool ArticuloHasModificadores(string articulo)
        {
            DataRow drACT = cTicket.GetArticuloByCodigo(articulo);
            if (drACT != null)
            {
                if (drACT.Field<string>("Tipo") == "2")
                {
                    return false;
                }
            }

            gsGenericDataSource gds_mod = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_mod.ConnectionId = "main";
            gds_mod.Query = "SELECT * FROM tm_ArticulosModificadores where Codigo_Articulo = '" + gsCore.Normalize(articulo) + "'";
            gds_mod.ActivateDataConnection(false);

            if (gds_mod.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                gds_mod.CloseDataConnection();
                gds_mod.Destroy();
                gds_mod = null;

                return true;
            }

            gds_mod.CloseDataConnection();
            gds_mod.Destroy();
            gds_mod = null;

            return false;
        }

        /// <summary>
        /// Same shape as ArticuloHasModificadores but checks tm_ArticulosSuplementos: Tipo "2"
        /// articles return false, others return true if any supplement row exists.
        /// </summary>
        public bool ArticuloHasSuplementos(string articulo)
        {
            DataRow drACT = cTicket.GetArticuloByCodigo(articulo);
            if (drACT != null)
            {
                if (drACT.Field<string>("Tipo") == "2")
                {
                    return false;
                }
            }

            gsGenericDataSource gds_mod = new gsGenericDataSource(System.Windows.Application.Current.MainWindow);
            gds_mod.ConnectionId = "main";
            gds_mod.Query = "SELECT * FROM tm_ArticulosSuplementos where Codigo_Articulo = '" + gsCore.Normalize(articulo) + "'";
            gds_mod.ActivateDataConnection(false);

            if (gds_mod.DatabaseTable.BindingSource.TheDataTable.Rows.Count > 0)
            {
                gds_mod.CloseDataConnection();
                gds_mod.Destroy();
                gds_mod = null;

                return true;
            }

            gds_mod.CloseDataConnection();
            gds_mod.Destroy();
            gds_mod = null;

            return false;
        }

        /// <summary>
        /// After the user confirms, builds a credit note and a rectifying ticket from the stored
        /// ticket, links the three, reconciles and saves each one, and can print the credit note.
        /// It returns the rectifying ticket, or null if the user declines or either duplicate comes
        /// back null.
        /// </summary>
        public gsTicket AbonarTicket(string caja, decimal codigo)
        {
            bool? Result = new gsAbstractMessage(null) { Kind = gsMessage.MensajeKind.Custom, Message = gsLanguaje.GetLanguajeString("¿Desea realmente abonar este ticket?.") + "\n\n" + gsLanguaje.GetLanguajeString("Esta operación no se puede deshacer."), StackTrace = "" }.Run(null);
            // The dialog returns a nullable bool, and only an explicit true continues; false or
            // null return null.
            if (Result == true)
            {
                gsTicket pOriginal = GetTicketByCodigo(caja, codigo);
                gsTicket pAbono = null;
                gsTicket pRectif = null;

                // Generar abono a partir del ticket actual
                pAbono = DuplicarTicket(pOriginal, true, true);
                // No SaveTicket call has run at this point, so returning here saves none of the
                // three tickets.
                if (pAbono == null) { return null; }
                pAbono.GetCabecera().Tipo = "A";

                // Generar ticket rectificativo copiando el actual ticket
                pRectif = DuplicarTicket(pOriginal, false, true);
                if (pRectif == null) { return null; }
                pRectif.GetCabecera().Estado = "P";
                pRectif.GetCabecera().Tipo = "N";

                // Actualizar los vínculos
                pAbono.GetCabecera().CajaAbono = pRectif.GetCabecera().Caja;
                // The links form a chain: original to credit note (set below), then credit note to
                // rectifying ticket. Each link is stored as the target's Caja and Numticket.
                pAbono.GetCabecera().CodigoAbono = pRectif.GetCabecera().Numticket;

                pOriginal.GetCabecera().Tipo = "B";
                pOriginal.GetCabecera().CajaAbono = pAbono.GetCabecera().Caja;
                pOriginal.GetCabecera().CodigoAbono = pAbono.GetCabecera().Numticket;

                // Desconsolidar tickets
                cCocina.ConcileTicket(pOriginal);
                // Each ticket is passed to cCocina.ConcileTicket before SaveTicket, in the order
                // original, credit note, rectifying ticket.
                SaveTicket(pOriginal);

                // Consolidar Tickets obtenidos
                cCocina.ConcileTicket(pAbono);
                SaveTicket(pAbono);

                cCocina.ConcileTicket(pRectif);
                SaveTicket(pRectif);

                // Imprimir si se desea
                bool? ImprimirSINO = new gsAbstractMessage(null) { Kind = gsMessage.MensajeKind.Custom, Message = gsLanguaje.GetLanguajeString("¿Desea Imprimir el ticket de Abono?."), StackTrace = "" }.Run(null);
                if (ImprimirSINO == true)
                {
                    string formato = gsConfigData.GetConfig("CLNT", "FORMATO");
                    if (formato == null || formato == "")
                    {
                        new gsAbstractMessage(null) { Kind = gsMessage.MensajeKind.Custom, Message = gsLanguaje.GetLanguajeString("No tiene ningún formato de ticket configurado."), StackTrace = "" }.Run(null);
                    }
                    else
                    {
                        // FORMATO must parse as an Int16; any other non-empty value makes
                        // Convert.ToInt16 throw here, and nothing in this method catches it.
                        int formatoId = Convert.ToInt16(formato);
                        PrintTicket(pAbono, formatoId, true);
                        // The print count is increased on the credit note's header only after
                        // PrintTicket returns.
                        IncNumImpresiones(pAbono.GetCabecera().Caja, pAbono.GetCabecera().Numticket);
                    }
                }

                new gsAbstractMessage(null) { Kind = gsMessage.MensajeKind.Information, Message = gsLanguaje.GetLanguajeString("Abono y Ticket Rectificativo generados correctamente."), StackTrace = "" }.Run(null);

                // The returned rectifying ticket was saved with Estado "P" and Tipo "N".
                return pRectif;
            }

            return null;
        }
    }
}
