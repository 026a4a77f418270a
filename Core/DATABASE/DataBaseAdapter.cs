using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Core.DATABASE
{
    /// <summary>
    /// Conversões entre as classes do sistema e o banco: literais SQL, listas de campos, valores de
    /// colunas e propriedades.
    /// </summary>
    public static class DataBaseAdapter
    {
        private static readonly ConcurrentDictionary<Type, Dictionary<string, PropertyInfo>> cachePropriedades =
            new ConcurrentDictionary<Type, Dictionary<string, PropertyInfo>>();

        private static readonly HashSet<Type> tiposSimples = new HashSet<Type>
        {
            typeof(string), typeof(long), typeof(int), typeof(short), typeof(byte), typeof(double), typeof(float),
            typeof(decimal), typeof(bool), typeof(DateTime), typeof(TimeSpan)
        };

        /// <summary>
        /// Literal SQL de data entre aspas, por exemplo '2026-12-14'.
        /// </summary>
        public static string FormatDateToSql(DateTime pData)
        {
            return "'" + pData.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "'";
        }

        /// <summary>
        /// Literal SQL de hora entre aspas, por exemplo '08:30:00'.
        /// </summary>
        public static string FormatTimeToSql(TimeSpan pHora)
        {
            return "'" + ((int)pHora.TotalHours).ToString("00") + pHora.ToString(@"\:mm\:ss", CultureInfo.InvariantCulture) + "'";
        }

        /// <summary>
        /// Lista "tabela.campo, tabela.campo..." das propriedades de T que são colunas da tabela,
        /// para um SELECT com junções que deve preencher objetos T.
        /// </summary>
        public static string GetCamposSelectDaClass<T>(string pTabela)
        {
            var colunas = new MysqlConnect().Colunas(pTabela);
            var campos = Propriedades(typeof(T)).Keys.Where(c => colunas.Contains(c, StringComparer.OrdinalIgnoreCase));
            return string.Join(", ", campos.Select(c => pTabela.Trim() + "." + c));
        }

        /// <summary>
        /// Propriedades públicas de leitura e escrita e de tipo simples, pelo nome (sem caixa). Uma
        /// propriedade redeclarada numa subclasse prevalece sobre a da base.
        /// </summary>
        internal static Dictionary<string, PropertyInfo> Propriedades(Type pTipo)
        {
            return cachePropriedades.GetOrAdd(pTipo, tipo =>
            {
                var mapa = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);
                foreach (var p in tipo.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!p.CanRead || p.GetSetMethod() == null || p.GetIndexParameters().Length > 0)
                        continue;
                    if (!tiposSimples.Contains(Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType))
                        continue;
                    if (mapa.TryGetValue(p.Name, out var existente) && !p.DeclaringType.IsSubclassOf(existente.DeclaringType))
                        continue;
                    mapa[p.Name] = p;
                }
                return mapa;
            });
        }

        /// <summary>
        /// Indica se o tipo é lido de uma só coluna (número, texto, data) em vez de um objeto.
        /// </summary>
        internal static bool IsTipoSimples(Type pTipo)
        {
            return tiposSimples.Contains(Nullable.GetUnderlyingType(pTipo) ?? pTipo);
        }

        /// <summary>
        /// Converte o valor lido do banco para o tipo da propriedade. NULL vira o padrão do tipo, e
        /// "" para texto.
        /// </summary>
        internal static object ConverteValor(object pValor, Type pTipo)
        {
            var tipo = Nullable.GetUnderlyingType(pTipo) ?? pTipo;
            if (pValor == null || pValor is DBNull)
                return tipo == typeof(string) ? "" : (pTipo.IsValueType && Nullable.GetUnderlyingType(pTipo) == null ? Activator.CreateInstance(pTipo) : null);
            if (tipo.IsInstanceOfType(pValor))
                return pValor;
            var cultura = CultureInfo.InvariantCulture;
            if (tipo == typeof(string))
                return pValor is DateTime d ? d.ToString("yyyy-MM-dd HH:mm:ss", cultura) : Convert.ToString(pValor, cultura);
            if (tipo == typeof(TimeSpan))
                return pValor is DateTime dh ? dh.TimeOfDay : TimeSpan.Parse(Convert.ToString(pValor, cultura), cultura);
            if (tipo == typeof(DateTime))
                return pValor is string s ? DateTime.Parse(s, cultura) : Convert.ToDateTime(pValor, cultura);
            if (tipo == typeof(bool) && pValor is string sb)
                return sb == "1" || sb.Equals("true", StringComparison.OrdinalIgnoreCase) || sb.Equals("S", StringComparison.OrdinalIgnoreCase);
            if (pValor is string texto && string.IsNullOrWhiteSpace(texto))
                return Activator.CreateInstance(tipo);
            return Convert.ChangeType(pValor, tipo, cultura);
        }

        /// <summary>
        /// Valor de uma propriedade pronto para um parâmetro SQL (texto nulo é gravado como "").
        /// </summary>
        internal static object ValorParametro(object pValor, Type pTipo)
        {
            if (pValor == null)
                return pTipo == typeof(string) ? "" : (object)DBNull.Value;
            return pValor;
        }

        /// <summary>
        /// Indica se o valor é o padrão do tipo (0, "", data mínima, false), ou seja, não preenchido.
        /// </summary>
        internal static bool IsValorPadrao(object pValor)
        {
            if (pValor == null || (pValor is string s && s.Length == 0))
                return true;
            var tipo = pValor.GetType();
            return tipo.IsValueType && pValor.Equals(Activator.CreateInstance(tipo));
        }

        /// <summary>
        /// Limpa um trecho SQL vindo do sistema: espaços, ";" no fim e a palavra inicial indicada
        /// (WHERE, ORDER BY, AND). Vazio ou nulo resulta em null.
        /// </summary>
        internal static string LimpaTrecho(string pTrecho, string pPalavraInicial = null)
        {
            if (string.IsNullOrWhiteSpace(pTrecho))
                return null;
            var trecho = pTrecho.Trim().TrimEnd(';').Trim();
            if (pPalavraInicial != null)
                trecho = Regex.Replace(trecho, @"^" + pPalavraInicial + @"\b", "", RegexOptions.IgnoreCase).Trim();
            return trecho.Length == 0 ? null : trecho;
        }

        /// <summary>
        /// Junta condições com AND, cada uma entre parênteses; as vazias são ignoradas.
        /// Resulta em "" ou em " WHERE ...".
        /// </summary>
        internal static string MontaWhere(params string[] pCondicoes)
        {
            var partes = pCondicoes.Select(c => LimpaTrecho(LimpaTrecho(c, "WHERE"), "AND")).Where(c => c != null).ToList();
            return partes.Count == 0 ? "" : " WHERE " + string.Join(" AND ", partes.Select(c => "(" + c + ")"));
        }
    }
}
