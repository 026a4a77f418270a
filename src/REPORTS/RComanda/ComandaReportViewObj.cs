/*
 * Extends Comanda with the client name and the total commission used by the comanda report.
 */
using Main.OBJETOS;
using Core.HELPERS;
using Core.UTIL;

namespace Main.REPORTS.RComanda
{
    class ComandaReportViewObj : Comanda
    {
         public ComandaReportViewObj(){}

         public string nome_cliente { get; set; }
         public double vlr_tot_comissao { get; set; }
    }
}
