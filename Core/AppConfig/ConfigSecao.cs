/*
 * Maps each public read/write property of a subclass onto a key of an INI section named after the
 * subclass's runtime type, in a config.ini placed beside the program. The constructor loads values
 * through Reload, which parses the whole file with LeArquivo and converts each matching value with
 * DeTexto. Save parses the file again, replaces only this section with values formatted by
 * ParaTexto, and rewrites the whole file. A single static lock keeps these reads and writes from
 * interleaving across every section type in the process.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Core.AppConfig
{
    /// <summary>
    /// Seção do arquivo de configurações "config.ini" ao lado do programa ([Seção] e linhas
    /// chave=valor). Cada propriedade pública da seção é uma chave; o construtor já lê o arquivo,
    /// e uma chave ausente mantém o valor padrão da classe.
    /// </summary>
    public abstract class ConfigSecao
    {
        /// <summary>
        /// Static, so one lock is shared by every section type; two different sections saving at
        /// the same time cannot drop each other's changes within the process.
        /// </summary>
        private static readonly object trava = new object();

        /// <summary>
        /// Caminho do arquivo de configurações.
        /// </summary>
        internal static string Arquivo
        {
            get { return Path.Combine(AppContext.BaseDirectory, "config.ini"); }
        }

        /// <summary>
        /// Subclass field and property initializers run before this call, so they act as defaults
        /// that the file overrides. Assignments in a subclass constructor body run afterwards and
        /// would replace the loaded values.
        /// </summary>
        protected ConfigSecao()
        {
            Reload();
        }

        private IEnumerable<PropertyInfo> Chaves()
        {
            // Indexers and read-only or write-only properties are skipped, so only plain get/set
            // properties become keys.
            return GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                            .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0);
        }

        /// <summary>
        /// Relê a seção do arquivo, descartando alterações não salvas.
        /// </summary>
        public void Reload()
        {
            Dictionary<string, string> valores;
            lock (trava)
            {
                // The lookup on the runtime type name ignores case, so a subclass named Mysql
                // reads [Mysql] or [MYSQL]. When the section is missing, every property keeps its
                // default.
                valores = LeArquivo().TryGetValue(GetType().Name, out var secao) ? secao : null;
            }
            if (valores == null)
                return;
            foreach (var prop in Chaves())
            {
                // Keys absent from the section leave their property untouched. A value that
                // DeTexto cannot convert throws, which stops the load partway through.
                if (valores.TryGetValue(prop.Name, out var texto))
                    prop.SetValue(this, DeTexto(texto, prop.PropertyType));
            }
        }

        /// <summary>
        /// Grava os valores atuais da seção, mantendo as outras seções do arquivo.
        /// </summary>
        public void Save()
        {
            lock (trava)
            {
                // The file is re-read inside the lock so that sections written by other instances
                // since this one loaded are kept.
                var secoes = LeArquivo();
                secoes[GetType().Name] = Chaves().ToDictionary(p => p.Name, p => ParaTexto(p.GetValue(this)), StringComparer.OrdinalIgnoreCase);
                // Only section headers and key=value lines are written back, so comment lines and
                // any text before the first header are not carried over.
                var sb = new StringBuilder();
                foreach (var secao in secoes)
                {
                    sb.AppendLine("[" + secao.Key + "]");
                    foreach (var chave in secao.Value)
                        sb.AppendLine(chave.Key + "=" + chave.Value);
                    sb.AppendLine();
                }
                File.WriteAllText(Arquivo, sb.ToString());
            }
        }

        private static Dictionary<string, Dictionary<string, string>> LeArquivo()
        {
            var secoes = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(Arquivo))
                return secoes;
            // Stays null until the first header, so key lines that appear before any [Section] are
            // ignored.
            Dictionary<string, string> atual = null;
            foreach (var bruta in File.ReadAllLines(Arquivo))
            {
                var linha = bruta.Trim();
                if (linha.StartsWith("[") && linha.EndsWith("]"))
                {
                    atual = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    // The name inside the brackets is trimmed. A header that repeats an earlier
                    // one replaces that earlier section's dictionary.
                    secoes[linha.Substring(1, linha.Length - 2).Trim()] = atual;
                }
                else if (atual != null && linha.Contains('=') && !linha.StartsWith(";"))
                {
                    // The key is trimmed but the value keeps its spaces. For example, "  Porta =
                    // 3306" yields key "Porta" and value " 3306". DeTexto trims before converting
                    // non-string types, while a string property keeps the leading space.
                    var igual = bruta.IndexOf('=');
                    atual[bruta.Substring(0, igual).Trim()] = bruta.Substring(igual + 1);
                }
            }
            return secoes;
        }

        private static string ParaTexto(object pValor)
        {
            // The round-trip "o" format pairs with RoundtripKind in DeTexto, so the Kind and full
            // precision survive a save and reload.
            if (pValor is DateTime data)
                return data.ToString("o", CultureInfo.InvariantCulture);
            // Items are joined with ";" to match the split in DeTexto.
            if (pValor is IEnumerable<string> lista)
                return string.Join(";", lista);
            // A null property value is written as an empty value.
            return Convert.ToString(pValor, CultureInfo.InvariantCulture) ?? "";
        }

        private static object DeTexto(string pTexto, Type pTipo)
        {
            if (pTipo == typeof(string))
                return pTexto;
            // Accepts true/false in any case. Otherwise only "1" counts as true, so "0", "yes" or
            // an empty value read as false.
            if (pTipo == typeof(bool))
                return bool.TryParse(pTexto.Trim(), out var b) ? b : pTexto.Trim() == "1";
            // A date that cannot be parsed becomes DateTime.MinValue instead of throwing.
            if (pTipo == typeof(DateTime))
                return DateTime.TryParse(pTexto.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var d) ? d : DateTime.MinValue;
            if (pTipo == typeof(List<string>))
                return pTexto.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();
            // Uses the invariant culture, so decimals need a dot. Text that cannot be converted
            // throws, and the exception leaves Reload.
            return Convert.ChangeType(pTexto.Trim(), pTipo, CultureInfo.InvariantCulture);
        }
    }
}
