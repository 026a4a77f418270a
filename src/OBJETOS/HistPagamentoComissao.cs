/*
 * Record of a commission payment: the date, the professional, the amount, the titens_comanda row
 * it refers to and a grupo number.
 */
using System;

namespace Main.OBJETOS
{
    public class HistPagamentoComissao
    {
        public Int64 id { get; set; }
        public DateTime data { get; set; }
        public long titens_comanda_id { get; set; }
        public Int64 profissional_id { get; set; }
        public Double valor { get; set; }
        public long grupo { get; set; }
    }
}
