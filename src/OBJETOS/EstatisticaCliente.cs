/*
 * Per-client summary record holding the last order slip, the last visit time and the amount last
 * spent, keyed by cliente_id.
 */
using System;

namespace Main.OBJETOS
{
    public class EstatisticaCliente
    {
        public long cliente_id { get; set; }
        public long ultima_comanda_id { get; set; }
        public DateTime ultima_visita { get; set; }
        public double ultimo_valor_gasto { get; set; }
    }
}
