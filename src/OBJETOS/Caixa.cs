/*
 * Holds one cash register session: its opening and closing dates and times, starting and final
 * balances, notes and state, where a situacao of "F" marks it closed.
 */
using System;

namespace Main.OBJETOS
{
    public class Caixa
    {
        public long id { get; set; }
        public long codigo { get; set; }
        public DateTime dt_caixa { get; set; }
        public DateTime dt_abertura { get; set; }
        public TimeSpan hora_abertura { get; set; }
        public DateTime dt_fechamento { get; set; }
        public TimeSpan hora_fechamento { get; set; }
        public double sld_inicial { get; set; }

        /// <summary>
        /// Setting the final balance recomputes sld_caixa as sld_inicial minus sld_final; for
        /// example, 100 and 30 give 70. sld_inicial therefore needs to be set first, because
        /// changing it later does not update sld_caixa.
        /// </summary>
        public double sld_final
        {
            get { return _sld_final; }
            set
            {
                _sld_final = value;
                sld_caixa = sld_inicial - sld_final;
            }
        }

        private double _sld_final;

        public string observacao { get; set; }
        public string situacao { get; set; }
        public double sld_caixa { get; set; }


        /**
         * Métodos
         */
        public bool isFechado()
        {
            return (this.situacao == "F");
        }
    }
}
