/*
 * A plain data record for a financial title: its type, number, installment, dates and amount.
 */
using System;

namespace Main.OBJETOS
{
    public class Titulo
    {
        #region Propriedade

        public long id { get; set; }
        public string tipo { get; set; }
        public long numero_titulo { get; set; }
        public long parcela { get; set; }
        public string descricao { get; set; }
        public long hist_mov_comanda_id { get; set; }
        /// <summary>
        /// The date properties are non-nullable, so any date never assigned stays at
        /// DateTime.MinValue.
        /// </summary>
        public DateTime data_emissao { get; set; }
        public DateTime data_vencimento { get; set; }
        public DateTime data_pagamento { get; set; }
        public long ab { get; set; }
        public double valor { get; set; }
        #endregion

    }
}
