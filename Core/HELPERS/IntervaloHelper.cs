using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Core.HELPERS
{
    /// <summary>
    /// Intervalos de códigos digitados nos filtros de relatório ("1,4,10-20") e a cláusula SQL
    /// que eles geram. Sem tipos do WPF, para os controllers carregarem sem ele.
    /// </summary>
    public static class IntervaloHelper
    {
        private static readonly Regex conector = new Regex(@"^\s*(AND|OR)\s+(.+)$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Acrescenta pCodigo ao intervalo ("1,4" + 7 = "1,4,7"); se ele já está incluído (avulso
        /// ou numa faixa "a-b") o intervalo volta como está.
        /// </summary>
        public static string Formata(string pIntervalo, long pCodigo)
        {
            string intervalo = (pIntervalo ?? "").Trim().TrimEnd(',', ';').Trim();
            if (intervalo.Length == 0)
                return pCodigo.ToString(CultureInfo.InvariantCulture);

            List<long> avulsos;
            List<long[]> faixas;
            LeIntervalo(intervalo, out avulsos, out faixas);
            if (avulsos.Contains(pCodigo) || faixas.Any(f => pCodigo >= f[0] && pCodigo <= f[1]))
                return intervalo;
            return intervalo + "," + pCodigo.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Filtro SQL do intervalo sobre pCampo (" AND caixa.codigo" + "1,3,5-9" =
        /// " AND (caixa.codigo IN (1,3) OR caixa.codigo BETWEEN 5 AND 9)"). Só entram números, o
        /// resto do texto é ignorado; sem nenhum código volta "".
        /// </summary>
        public static string FormataSQL(string pCampo, string pIntervalo)
        {
            List<long> avulsos;
            List<long[]> faixas;
            LeIntervalo(pIntervalo, out avulsos, out faixas);

            string prefixo, campo;
            SeparaConector(pCampo, out prefixo, out campo);

            var partes = new List<string>();
            if (avulsos.Count > 0)
                partes.Add(campo + " IN (" + String.Join(",", avulsos.Distinct()) + ")");
            foreach (long[] faixa in faixas)
                partes.Add(campo + " BETWEEN " + faixa[0] + " AND " + faixa[1]);

            if (partes.Count == 0)
                return "";
            return prefixo + "(" + String.Join(" OR ", partes) + ")";
        }

        /// <summary>
        /// Filtro SQL de datas: pCampo entre o início do dia de pInicio e o fim do dia de pFim
        /// (trocados se vierem invertidos).
        /// </summary>
        public static string FormataSQL(string pCampo, DateTime pInicio, DateTime pFim)
        {
            if (pFim < pInicio)
            {
                DateTime troca = pInicio;
                pInicio = pFim;
                pFim = troca;
            }
            string prefixo, campo;
            SeparaConector(pCampo, out prefixo, out campo);
            return String.Format(CultureInfo.InvariantCulture, "{0}{1} BETWEEN '{2:yyyy-MM-dd} 00:00:00' AND '{3:yyyy-MM-dd} 23:59:59'",
                prefixo, campo, pInicio, pFim);
        }

        /// <summary>
        /// Lê "1, 4; 10-20" em códigos avulsos (1, 4) e faixas ([10,20]).
        /// </summary>
        private static void LeIntervalo(string pIntervalo, out List<long> pAvulsos, out List<long[]> pFaixas)
        {
            pAvulsos = new List<long>();
            pFaixas = new List<long[]>();
            foreach (string parte in (pIntervalo ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] limites = parte.Split('-');
                long inicio, fim;
                if (limites.Length == 2 && Numero(limites[0], out inicio) && Numero(limites[1], out fim))
                    pFaixas.Add(new[] { Math.Min(inicio, fim), Math.Max(inicio, fim) });
                else if (limites.Length == 1 && Numero(limites[0], out inicio))
                    pAvulsos.Add(inicio);
            }
        }

        private static bool Numero(string pTexto, out long pNumero)
        {
            return Int64.TryParse(pTexto.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out pNumero);
        }

        /// <summary>
        /// " AND caixa.codigo" vira prefixo " AND " e campo "caixa.codigo".
        /// </summary>
        private static void SeparaConector(string pCampo, out string pPrefixo, out string pCampoSql)
        {
            Match m = conector.Match(pCampo ?? "");
            if (m.Success)
            {
                pPrefixo = " " + m.Groups[1].Value.ToUpperInvariant() + " ";
                pCampoSql = m.Groups[2].Value.Trim();
            }
            else
            {
                pPrefixo = " ";
                pCampoSql = (pCampo ?? "").Trim();
            }
        }
    }
}
