/*
 * Seeds a database with default reference data, applies small schema and data adjustments, and
 * keeps document types and configuration rows in place. DadosPadrao walks the tables in a fixed
 * order. Most blocks insert only when Controller.ContaRegisto reports an empty table, so a repeat
 * run leaves seeded tables alone. Later blocks find codes written by earlier ones by description
 * or name, so countries precede provinces, provinces precede municipalities, and entities,
 * employees and users follow one another. GravarTipoDocumentos inserts or updates document types
 * on every run, and GravarConfig adds settings rows for the current Motor.Empresa and
 * Motor.Modulo.
 */
using EvsaLin;
using ObteTo.Business;
using ObteTo.Database;
using ObteTo.Definicoes;
using ObteTo.Utilidades;
using ObteTo.Utilidades.Cryptography;
using ObteTo.Utilidades.PCINFO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace EvsaLin
{
    /// <summary>
    /// Holds no state of its own. Apart from Paises, the methods read and write through the static
    /// Motor.Conexao connection and other static Motor members, so those must be ready before any
    /// call.
    /// </summary>
    public class BdGerador
    {
        /// <summary>
        /// Static entry point that builds a fresh instance and returns DadosPadrao's result. That
        /// result is true only when the whole seeding pass reached its end without an exception
        /// escaping to the outer handler.
        /// </summary>
        public static bool Executar()
        {
            return new BdGerador().DadosPadrao();
        }
        #region "Dados Padrão"
        /// <summary>
        /// Runs the whole seeding pass and reports success as a bool instead of throwing. Any
        /// exception not caught by an inner handler jumps to the outer catch, skips every later
        /// step and leaves the result false. Most blocks are guarded by an empty-table check, so a
        /// later run re-checks each table and fills only those still empty.
        /// </summary>
        public bool DadosPadrao()
        {
            // Set to true only on the last line of the try block, so it works as a marker that the
            // end was reached.
            bool sucess = false;
            try
            {
                // The version row is written only when the table is empty, so Versao keeps the
                // value written on that first run; nothing in this method updates it later.
                if (Controller.ContaRegisto(Constante.Tabela.versaobd) == 0)
                {
                    VersaoRentatix VersaoRentatixInfo = new VersaoRentatix();
                    VersaoRentatixInfo.Versao = Constante.VersaoApp;
                    // UltimoAcesso receives the current date from Motor.getDataActual. It is
                    // turned into text with ToString, so the format follows the current culture,
                    // and then passed through EncryptN before it is stored.
                    VersaoRentatixInfo.UltimoAcesso = RentatixCryptography.EncryptN(Motor.getDataActual().ToString());
                    VersaoRentatixInfo.Inserir();
                }

                // Stores the machine key once. The inner try/catch ignores a failure to read the
                // computer id or to insert it, and seeding continues. The table then stays empty,
                // so the next run tries again.
                if (Controller.ContaRegisto(Constante.Tabela.chaveserver) == 0)
                {

                    try
                    {
                        // Single-column insert: the key goes into the Chave column, matched by
                        // position with the one-element value array below.
                        string[] colunas_2 = { Constante.Campo.Chave };

                        // Also assigns the static ComputerInfo.chavepc as a side effect, so later
                        // reads of that field in this process see the id computed here. When the
                        // table already has a row, this assignment is skipped here.
                        ComputerInfo.chavepc = ComputerInfo.GetComputerId2();

                        Object[] valores_2 = { ComputerInfo.chavepc };
                        Motor.Conexao.Insert(Constante.Tabela.chaveserver, colunas_2, valores_2);
                    }
                    catch (Exception)
                    {

                    }
                }

                // Creates the profile that the user block later finds with
                // BuscarCodigoPelaDescricao on Constante.Perfil.ADMINISTRADOR. That constant has
                // to equal the literal description written here for the lookup to find this row.
                if (Controller.ContaRegisto(PerfilRentatix.Tabela) == 0)
                {
                    PerfilRentatix InfoPerfil = new PerfilRentatix();
                    InfoPerfil.Descricao = "ADMINISTRADOR";
                    InfoPerfil.Status = 1;
                    InfoPerfil.Inserir();
                }


                // Countries must exist before provinces, because every province below is written
                // with the fixed country code 1. Paises() lists Angola first, so on an empty table
                // it is the first row InserirPaises adds.
                if (Controller.ContaRegisto(Constante.Tabela.Paises) == 0)
                {
                    InserirPaises();
                }


                //Regimes
                if (Controller.ContaRegisto(Constante.Tabela.regimetributacao) == 0)
                {
                    // The same column array serves all three regime inserts; only the value array
                    // is replaced between calls.
                    String[] colunas = { Constante.Campo.Descricao };
                    Object[] valores = { Constante.Regime.RegimeGeral };
                    Motor.Conexao.Insert(Constante.Tabela.regimetributacao, colunas, valores);

                    valores = new Object[] { Constante.Regime.RegimeSimplificado };
                    Motor.Conexao.Insert(Constante.Tabela.regimetributacao, colunas, valores);

                    valores = new Object[] { Constante.Regime.RegimeExclusao };
                    Motor.Conexao.Insert(Constante.Tabela.regimetributacao, colunas, valores);
                }
                //Inserir Provincias
                if (Controller.ContaRegisto(Constante.Tabela.Provincias) == 0)
                {
                    // Eighteen provinces follow, each with a new instance, a description constant
                    // and a two-letter abbreviation. A new instance per row means no field from
                    // the previous province carries over. The description constants are the keys
                    // the municipality block uses to look these codes back up.
                    Comunicacao.ProvinciasRentatix InfoProvincia = new Comunicacao.ProvinciasRentatix();

                    // Pais is read through the object without being assigned here, so the instance
                    // has to create its nested Pais itself, or this line throws a
                    // NullReferenceException. The code 1 is written as a fixed number and is not
                    // looked up.
                    InfoProvincia.Pais.Codigo = 1;
                    InfoProvincia.Descricao = Constante.Provincia.Bie;
                    InfoProvincia.Abreviatura = "BE";
                    InfoProvincia.Inserir();


                    InfoProvincia = new Comunicacao.ProvinciasRentatix();

                    InfoProvincia.Pais.Codigo = 1;
                    InfoProvincia.Descricao = Constante.Provincia.Benguela;
                    InfoProvincia.Abreviatura = "BA";
                    InfoProvincia.Inserir();

                    
                    InfoProvincia = new Comunicacao.ProvinciasRentatix();

                    InfoProvincia.Pais.Codigo = 1;
                    InfoProvincia.Descricao = Constante.Provincia.Bengo;
                    InfoProvincia.Abreviatura = "BO";
                    InfoProvincia.Inserir();


                    InfoProvincia = new Comunicacao.ProvinciasRentatix();

                    InfoProvincia.Pais.Codigo = 1;
                    InfoProvincia.Descricao = Constante.Provincia.Cabinda;
                    InfoProvincia.Abreviatura = "CA";
                    InfoProvincia.Inserir();


                    InfoProvincia = new Comunicacao.ProvinciasRentatix();

                    InfoProvincia.Pais.Codigo = 1;
                    InfoProvincia.Descricao = Constante.Provincia.Cuando_Cubango;
                    InfoProvincia.Abreviatura = "CC";
                    InfoProvincia.Inserir();


                    InfoProvincia = new Comunicacao.ProvinciasRentatix();

                    InfoProvincia.Pais.Codigo = 1;
                    InfoProvincia.Descricao = Constante.Provincia.Cuanza_Norte;
                    InfoProvincia.Abreviatura = "CN";
                    InfoProvincia.Inserir();


                    InfoProvincia = new Comunicacao.ProvinciasRentatix();

                    InfoProvincia.Pais.Codigo = 1;
                    InfoProvincia.Descricao = Constante.Provincia.Cuanza_Sul;
                    InfoProvincia.Abreviatura = "CS";
                    InfoProvincia.Inserir();


                    InfoProvincia = new Comunicacao.ProvinciasRentatix();

                    InfoProvincia.Pais.Codigo = 1;
                    InfoProvincia.Descricao = Constante.Provincia.Cunene;
                    InfoProvincia.Abreviatura = "CE";
                    InfoProvincia.Inserir();


                    InfoProvincia = new Comunicacao.ProvinciasRentatix();

                    InfoProvincia.Pais.Codigo = 1;
                    InfoProvincia.Descricao = Constante.Provincia.Huambo;
                    InfoProvincia.Abreviatura = "HO";
                    InfoProvincia.Inserir();


                    InfoProvincia = new Comunicacao.ProvinciasRentatix();

                    InfoProvincia.Pais.Codigo = 1;
                    InfoProvincia.Descricao = Constante.Provincia.Huila;
                    InfoProvincia.Abreviatura = "HA";
                    InfoProvincia.Inserir();


                    InfoProvincia = new Comunicacao.ProvinciasRentatix();

                    InfoProvincia.Pais.Codigo = 1;
                    InfoProvincia.Descricao = Constante.Provincia.Luanda;
                    InfoProvincia.Abreviatura = "LA";
                    InfoProvincia.Inserir();


                    InfoProvincia = new Comunicacao.ProvinciasRentatix();

                    InfoProvincia.Pais.Codigo = 1;
                    InfoProvincia.Descricao = Constante.Provincia.Lunda_Norte;
                    InfoProvincia.Abreviatura = "LN";
                    InfoProvincia.Inserir();


                    InfoProvincia = new Comunicacao.ProvinciasRentatix();

                    InfoProvincia.Pais.Codigo = 1;
                    InfoProvincia.Descricao = Constante.Provincia.Lunda_Sul;
                    InfoProvincia.Abreviatura = "LS";
                    InfoProvincia.Inserir();


                    InfoProvincia = new Comunicacao.ProvinciasRentatix();

                    InfoProvincia.Pais.Codigo = 1;
                    InfoProvincia.Descricao = Constante.Provincia.Malanje;
                    InfoProvincia.Abreviatura = "ME";
                    InfoProvincia.Inserir();


                    InfoProvincia = new Comunicacao.ProvinciasRentatix();

                    InfoProvincia.Pais.Codigo = 1;
                    InfoProvincia.Descricao = Constante.Provincia.Moxico;
                    InfoProvincia.Abreviatura = "MO";
                    InfoProvincia.Inserir();

                    
                    InfoProvincia = new Comunicacao.ProvinciasRentatix();

                    InfoProvincia.Pais.Codigo = 1;
                    InfoProvincia.Descricao = Constante.Provincia.Namibe;
                    InfoProvincia.Abreviatura = "NE";
                    InfoProvincia.Inserir();


                    InfoProvincia = new Comunicacao.ProvinciasRentatix();

                    InfoProvincia.Pais.Codigo = 1;
                    InfoProvincia.Descricao = Constante.Provincia.Uige;
                    InfoProvincia.Abreviatura = "UE";
                    InfoProvincia.Inserir();


                    InfoProvincia = new Comunicacao.ProvinciasRentatix();

                    InfoProvincia.Pais.Codigo = 1;
                    InfoProvincia.Descricao = Constante.Provincia.Zaire;
                    InfoProvincia.Abreviatura = "ZE";
                    InfoProvincia.Inserir();
                }

                //Inserir Municipios
                if (Controller.ContaRegisto(Constante.Tabela.Municipios) == 0)
                {
                    // This first instance is replaced at the top of every loop iteration before it
                    // is used.
                    Comunicacao.MunicipiosRentatix InfoMunicipio = new Comunicacao.MunicipiosRentatix();


                    //Bengo
                    string[] Municipio1 = { "Ambriz", "Dande", "Dembos", "Bula Atumba", "Nambuangongo", "Pango Aluquêm" };
                    // Municipalities are grouped by province in eighteen arrays. Each loop creates
                    // a new record per name and looks up the province code from its description
                    // constant, so this block depends on the province rows written above. Example:
                    // the Bengo array holds six names, so its loop runs six times, with six
                    // lookups and six inserts.
                    for (int Contador = 0; Contador < Municipio1.Length; Contador++)
                    {
                        InfoMunicipio = new Comunicacao.MunicipiosRentatix();
                        // The lookup repeats on every iteration even though the province is the
                        // same for the whole array. Each iteration receives the code of the row
                        // stored under Constante.Provincia.Bengo.
                        InfoMunicipio.Provincia.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.ProvinciasRentatix.Tabela, Constante.Provincia.Bengo);
                        InfoMunicipio.Descricao = Municipio1[Contador];
                        InfoMunicipio.Inserir();
                    }


                    //Benguela
                    string[] Municipio2 = { "Balombo", "Baía Farta", "Benguela", "Bocoio", "Caimbambo", "Catumbela", "Chongoroi", "Cubal", "Ganda", "Lobito" };
                    for (int Contador = 0; Contador < Municipio2.Length; Contador++)
                    {
                        InfoMunicipio = new Comunicacao.MunicipiosRentatix();
                        InfoMunicipio.Provincia.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.ProvinciasRentatix.Tabela, Constante.Provincia.Benguela);
                        InfoMunicipio.Descricao = Municipio2[Contador];
                        InfoMunicipio.Inserir();
                    }

                    //Bié
                    string[] Municipio3 = { "Andulo", "Camacupa", "Catabola", "Chinguar", "Chitembo", "Cuemba", "Cunhinga", "Kuito", "Nharea" };
                    for (int Contador = 0; Contador < Municipio3.Length; Contador++)
                    {
                        InfoMunicipio = new Comunicacao.MunicipiosRentatix();
                        InfoMunicipio.Provincia.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.ProvinciasRentatix.Tabela, Constante.Provincia.Bie);
                        InfoMunicipio.Descricao = Municipio3[Contador];
                        InfoMunicipio.Inserir();
                    }

                    //Cabinda
                    string[] Municipio4 = { "Belize", "Buco-Zau", "Cabinda", "Cacongo" };
                    for (int Contador = 0; Contador < Municipio4.Length; Contador++)
                    {
                        InfoMunicipio = new Comunicacao.MunicipiosRentatix();
                        InfoMunicipio.Provincia.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.ProvinciasRentatix.Tabela, Constante.Provincia.Cabinda);
                        InfoMunicipio.Descricao = Municipio4[Contador];
                        InfoMunicipio.Inserir();
                    }

                    //Cuando Cubango
                    string[] Municipio5 = { "Calai", "Cuangar", "Cuchi", "Cuito Cuanavale", "Dirico", "Longa", "Mavinga", "Menongue", "Rivungo" };
                    for (int Contador = 0; Contador < Municipio5.Length; Contador++)
                    {
                        InfoMunicipio = new Comunicacao.MunicipiosRentatix();
                        InfoMunicipio.Provincia.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.ProvinciasRentatix.Tabela, Constante.Provincia.Cuando_Cubango);
                        InfoMunicipio.Descricao = Municipio5[Contador];
                        InfoMunicipio.Inserir();
                    }

                    //Cuanza Norte
                    string[] Municipio6 = { "Ambaca", "Banga", "Bolongongo", "Cambambe", "Cazengo", "Golungo Alto", "Gonguembo", "Lucala", "Quiculungo", "Samba Caju" };
                    for (int Contador = 0; Contador < Municipio6.Length; Contador++)
                    {
                        InfoMunicipio = new Comunicacao.MunicipiosRentatix();
                        InfoMunicipio.Provincia.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.ProvinciasRentatix.Tabela, Constante.Provincia.Cuanza_Norte);
                        InfoMunicipio.Descricao = Municipio6[Contador];
                        InfoMunicipio.Inserir();
                    }

                    //Cuanza Sul
                    string[] Municipio7 = { "Amboim", "Cassongue", "Conda", "Ebo", "Libolo", "Mussende", "Porto Amboim", "Quibala", "Quilenda", "Seles", "Sumbe", "Waku Kungo" };
                    for (int Contador = 0; Contador < Municipio7.Length; Contador++)
                    {
                        InfoMunicipio = new Comunicacao.MunicipiosRentatix();
                        InfoMunicipio.Provincia.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.ProvinciasRentatix.Tabela, Constante.Provincia.Cuanza_Sul);
                        InfoMunicipio.Descricao = Municipio7[Contador];
                        InfoMunicipio.Inserir();
                    }

                    //Cunene
                    string[] Municipio8 = { "Cahama", "Cuanhama", "Curoca", "Cuvelay", "Namacunde", "Ombadja" };
                    for (int Contador = 0; Contador < Municipio8.Length; Contador++)
                    {
                        InfoMunicipio = new Comunicacao.MunicipiosRentatix();
                        InfoMunicipio.Provincia.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.ProvinciasRentatix.Tabela, Constante.Provincia.Cunene);
                        InfoMunicipio.Descricao = Municipio8[Contador];
                        InfoMunicipio.Inserir();
                    }

                    //Huambo
                    string[] Municipio9 = { "Bailundo", "Catchiungo", "Caála", "Ekunha", "Huambo", "Londuimbale", "Longongo", "Mungo", "Tchicala-Tcholoanga", "Tchindjenje", "Ucuma" };
                    for (int Contador = 0; Contador < Municipio9.Length; Contador++)
                    {
                        InfoMunicipio = new Comunicacao.MunicipiosRentatix();
                        InfoMunicipio.Provincia.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.ProvinciasRentatix.Tabela, Constante.Provincia.Huambo);
                        InfoMunicipio.Descricao = Municipio9[Contador];

                        InfoMunicipio.Inserir();
                    }

                    //Huila
                    string[] Municipio10 = { "Caconda", "Cacula", "Caluquembe", "Chiange", "Chibia", "Chicomba", "Chipindo", "Humpata", "Jamba", "Kuvango", "Lubango", "Matala", "Quilengues", "Quipungo" };
                    for (int Contador = 0; Contador < Municipio10.Length; Contador++)
                    {
                        InfoMunicipio = new Comunicacao.MunicipiosRentatix();
                        InfoMunicipio.Provincia.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.ProvinciasRentatix.Tabela, Constante.Provincia.Huila);
                        InfoMunicipio.Descricao = Municipio10[Contador];
                        InfoMunicipio.Inserir();
                    }
                    //Luanda
                    string[] Municipio11 = { "Belas", "Cacuaco", "Cazenga", "Icolo e Bengo", "Luanda", "Quiçama", "Kilamba Kiaxi", "Talatona", "Viana" };
                    for (int Contador = 0; Contador < Municipio11.Length; Contador++)
                    {
                        InfoMunicipio = new Comunicacao.MunicipiosRentatix();
                        InfoMunicipio.Provincia.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.ProvinciasRentatix.Tabela, Constante.Provincia.Luanda);
                        InfoMunicipio.Descricao = Municipio11[Contador];
                        InfoMunicipio.Inserir();
                    }
                    //Lunda Norte
                    string[] Municipio12 = { "Cambulo", "Capenda-Camulemba", "Caungula", "Chitato (Tchitato)", "Cuango", "Cuilo", "Lóvua", "Lubalo", "Lucapa", "Xá Muteba" };
                    for (int Contador = 0; Contador < Municipio12.Length; Contador++)
                    {
                        InfoMunicipio = new Comunicacao.MunicipiosRentatix();
                        InfoMunicipio.Provincia.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.ProvinciasRentatix.Tabela, Constante.Provincia.Lunda_Norte);
                        InfoMunicipio.Descricao = Municipio12[Contador];
                        InfoMunicipio.Inserir();
                    }
                    //Lunda Sul
                    string[] Municipio13 = { "Cacolo", "Dala", "Muconda", "Saurimo" };
                    for (int Contador = 0; Contador < Municipio13.Length; Contador++)
                    {
                        InfoMunicipio = new Comunicacao.MunicipiosRentatix();
                        InfoMunicipio.Provincia.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.ProvinciasRentatix.Tabela, Constante.Provincia.Lunda_Sul);
                        InfoMunicipio.Descricao = Municipio13[Contador];
                        InfoMunicipio.Inserir();
                    }

                    //Malange
                    string[] Municipio14 = { "Cacuso", "Calandula", "Cambundi-Catembo", "Cangandala", "Caombo", "Cuaba Nzogo", "Cunda-Diaza", "Luquembo", "Malange", "Marimba", "Massango", "Caculama-Mucari", "Quela", "Quirima" };
                    // The block comment spells the province Malange, but only the constant
                    // Constante.Provincia.Malanje is used for the lookup.
                    for (int Contador = 0; Contador < Municipio14.Length; Contador++)
                    {
                        InfoMunicipio = new Comunicacao.MunicipiosRentatix();
                        InfoMunicipio.Provincia.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.ProvinciasRentatix.Tabela, Constante.Provincia.Malanje);
                        InfoMunicipio.Descricao = Municipio14[Contador];
                        InfoMunicipio.Inserir();
                    }

                    //Moxico
                    string[] Municipio15 = { "Alto Zambeze", "Bundas", "Camanongue", "Cameia", "Luau", "Lucano", "Luchazes", "Léua", "Moxico" };
                    for (int Contador = 0; Contador < Municipio15.Length; Contador++)
                    {
                        InfoMunicipio = new Comunicacao.MunicipiosRentatix();
                        InfoMunicipio.Provincia.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.ProvinciasRentatix.Tabela, Constante.Provincia.Moxico);
                        InfoMunicipio.Descricao = Municipio15[Contador];
                        InfoMunicipio.Inserir();
                    }
                    //Namibe
                    string[] Municipio16 = { "Bibala", "Camulo", "Namibe", "Tômbua", "Virei" };
                    for (int Contador = 0; Contador < Municipio16.Length; Contador++)
                    {
                        InfoMunicipio = new Comunicacao.MunicipiosRentatix();
                        InfoMunicipio.Provincia.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.ProvinciasRentatix.Tabela, Constante.Provincia.Namibe);
                        InfoMunicipio.Descricao = Municipio16[Contador];
                        InfoMunicipio.Inserir();
                    }
                    //Uíge
                    string[] Municipio17 = { "Alto Cauale", "Ambuíla", "Bembe", "Buengas", "Bungo", "Damba", "Macocola", "Mucaba", "Negage", "Puri", "Quimbele", "Quitexe", "Sanza Pombo", "Songo", "Uíge", "Maquela do Zombo" };
                    for (int Contador = 0; Contador < Municipio17.Length; Contador++)
                    {
                        InfoMunicipio = new Comunicacao.MunicipiosRentatix();
                        InfoMunicipio.Provincia.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.ProvinciasRentatix.Tabela, Constante.Provincia.Uige);
                        InfoMunicipio.Descricao = Municipio17[Contador];
                        InfoMunicipio.Inserir();
                    }
                    //Zaire
                    string[] Municipio18 = { "Cuimba", "M'Banza Kongo", "Noqui", "N'Zeto", "Soyo", "Tomboco" };
                    for (int Contador = 0; Contador < Municipio18.Length; Contador++)
                    {
                        InfoMunicipio = new Comunicacao.MunicipiosRentatix();
                        InfoMunicipio.Provincia.Codigo = Motor.BuscarCodigoPelaDescricao(Comunicacao.ProvinciasRentatix.Tabela, Constante.Provincia.Zaire);
                        InfoMunicipio.Descricao = Municipio18[Contador];
                        InfoMunicipio.Inserir();
                    }
                }

                //EstadoCivil
                if (Controller.ContaRegisto(Constante.Tabela.EstadoCivil) == 0)
                {
                    string[] lista = { "SOLTEIRO(A)", "CASADO(A)", "DIVORCIADO(A)" };
                    // InserirLista upper-cases each label and inserts it into the Descricao
                    // column. A failing item is skipped without stopping the rest.
                    InserirLista(Constante.Tabela.EstadoCivil, lista);
                }


                //TipoEntidades
                if (Controller.ContaRegisto(Constante.Tabela.TipoEntidades) == 0)
                {
                    string[] lista = { "SINGULAR", "COLECTIVA" };
                    // SINGULAR is inserted first. The Entidades rows below write CodTipoEntidade 1
                    // as a fixed number and do not look this row up.
                    InserirLista(Constante.Tabela.TipoEntidades, lista);
                }



                //Sexos
                if (Controller.ContaRegisto(Constante.Tabela.Sexos) == 0)
                {
                    string[] lista = { "MASCULINO", "FEMININO" };
                    InserirLista(Constante.Tabela.Sexos, lista);
                }

                // Three fixed entities are created together. The first one, named ADMINISTRADOR,
                // is the row the employee and user blocks find with BuscarCodigoPeloNome, so its
                // Nome has to stay in step with those lookups.
                if (Controller.ContaRegisto(Constante.Tabela.Entidades) == 0)
                {
                    string[] Colunas = { Constante.Campo.Nome, Constante.Campo.Contribuinte, Constante.Campo.CodTipoEntidade, Constante.Campo.status };
                    // Values align by position with the four columns Nome, Contribuinte,
                    // CodTipoEntidade and status; this entity uses its name as its Contribuinte as
                    // well.
                    Object[] Valores = { "ADMINISTRADOR", "ADMINISTRADOR", 1, 1 };


                    bool Sucess = Motor.Conexao.Insert(Constante.Tabela.Entidades, Colunas, Valores);


                    string[] Colunas1 = { Constante.Campo.Nome, Constante.Campo.Contribuinte, Constante.Campo.CodTipoEntidade, Constante.Campo.status };
                    Object[] Valores1 = { "CONSUMIDOR FINAL", "CONSUMIDOR FINAL", 1, 1 };
                    Sucess = Motor.Conexao.Insert(Constante.Tabela.Entidades, Colunas1, Valores1);


                    //Fornecedor não identificado
                    string[] Colunas2 = { Constante.Campo.Nome, Constante.Campo.Contribuinte, Constante.Campo.CodTipoEntidade, Constante.Campo.status };
                    // Contribuinte is passed as a string, so its leading zeros reach the Insert
                    // call unchanged.
                    Object[] Valores2 = { "FORNECEDOR NAO IDENTIFICADO", "0000000000", 1, 1 };
                    Sucess = Motor.Conexao.Insert(Constante.Tabela.Entidades, Colunas2, Valores2);
                }


                // Five modules are inserted in this order. The order matters to anything that
                // refers to modules by fixed number, such as the Permicoes block, which writes
                // CodModulo 1 and 2.
                if (Controller.ContaRegisto(Constante.Tabela.Modulos) == 0)
                {
                    String[] colunas = { Constante.Campo.Descricao };
                    Object[] valores = { Constante.Modulos.COMERCIAL };
                    Motor.Conexao.Insert(Constante.Tabela.Modulos, colunas, valores);


                    valores = new Object[] { Constante.Modulos.RESTAURANTE };
                    Motor.Conexao.Insert(Constante.Tabela.Modulos, colunas, valores);


                    valores = new Object[] { Constante.Modulos.BARBEARIA };
                    Motor.Conexao.Insert(Constante.Tabela.Modulos, colunas, valores);



                    valores = new Object[] { Constante.Modulos.HOTELARIA };
                    Motor.Conexao.Insert(Constante.Tabela.Modulos, colunas, valores);

                    valores = new Object[] { Constante.Modulos.LAVANDARIA };
                    Motor.Conexao.Insert(Constante.Tabela.Modulos, colunas, valores);

                }

                if (Controller.ContaRegisto(Constante.Tabela.Moeda) == 0)
                {
                    String[] colunas = { Constante.Campo.Localizacao, Constante.Campo.Moeda, Constante.Campo.MoedaPlural, Constante.Campo.Simbolo, Constante.Campo.UnidadeFracionaria, Constante.Campo.UnidadeFracionariaPlural, Constante.Campo.Sigla, Constante.Campo.Padrao };
                    // A single default currency row. The values line up by position with the eight
                    // columns and mix char literals ('0', 'S') with strings; Padrao receives 'S'.
                    Object[] valores = { '0', "KWANZA", "KWANZAS", "Kz", "CÊNTIMO", "CÊNTIMOS", "AOA", 'S' };
                    Motor.Conexao.Insert(Constante.Tabela.Moeda, colunas, valores);
                }



                //Estado
                if (Controller.ContaRegisto(Constante.Tabela.Estado) == 0)
                {
                    string[] lista = { "ABERTO", "FECHADO", "RETIFICADO", "ANULADO", "ATIVO", "PENDENTE", "INATIVO", "BOM", "MANUTENÇAO", "AVARIADO" };
                    // Ten state labels go through InserirLista. They are already upper case, so
                    // its ToUpper step leaves them unchanged.
                    InserirLista(Constante.Tabela.Estado, lista);
                }
                //Unidades
                if (Controller.ContaRegisto(Constante.Tabela.Unidades) == 0)
                {
                    // Three units of measure, each a description paired with its short symbol in
                    // the Unidade column.
                    String[] colunas = { Constante.Campo.Descricao, Constante.Campo.Unidade };
                    Object[] valores = { "UNIDADE", "UN" };
                    Motor.Conexao.Insert(Constante.Tabela.Unidades, colunas, valores);

                    valores = new Object[] { "QUILOGRAMAS", "KG" };
                    Motor.Conexao.Insert(Constante.Tabela.Unidades, colunas, valores);


                    valores = new Object[] { "METRO AO QUADRADO", "M2" };
                    Motor.Conexao.Insert(Constante.Tabela.Unidades, colunas, valores);
                }



                //Temas
                if (Controller.ContaRegisto(Constante.Tabela.Tema) == 0)
                {
                    // Three theme names, inserted with the same reused column array.
                    String[] colunas = { Constante.Campo.Descricao };
                    Object[] valores = { "AZUL" };
                    Motor.Conexao.Insert(Constante.Tabela.Tema, colunas, valores);

                    valores = new Object[] { "LARANJA" };
                    Motor.Conexao.Insert(Constante.Tabela.Tema, colunas, valores);

                    valores = new Object[] { "DARK" };
                    Motor.Conexao.Insert(Constante.Tabela.Tema, colunas, valores);
                }





                // Two permission rows are written, one each for module codes 1 and 2, and both are
                // described as ADMINISTRADOR. Each flag column receives a string of '1' characters
                // whose length differs per column. The rows differ only in CodModulo and in the
                // last two values, Nivel and Apaga: "P"/"N" against "S"/"S".
                if (Controller.ContaRegisto(Constante.Tabela.Permicoes) == 0)
                {
                    String[] colunas = { Constante.Campo.CodModulo, Constante.Campo.Descricao, Constante.Campo.permicaoVendas, Constante.Campo.permicaoFinancas, Constante.Campo.permicaousuarios,
                       Constante.Campo.permicaoCadastro, Constante.Campo.permicaoProdutos,Constante.Campo.permicaoMeuturno, Constante.Campo.permicaoRelatorios, Constante.Campo.permicaoOutros,
                        Constante.Campo.CodEstado, Constante.Campo.Nivel, Constante.Campo.Apaga};

                    // Columns and values are matched by position, so adding a column means adding
                    // a value at the same index in both value arrays.
                    Object[] valores = { 1, "ADMINISTRADOR", "11111111111111111111111111111111111111111111", "11111", "111111111111111", "111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111", "111111111111", "1111111", "11111111111", "111111111111111111", 5, "P", "N" };
                    Motor.Conexao.Insert(Constante.Tabela.Permicoes, colunas, valores);

                    valores = new Object[] { 2, "ADMINISTRADOR", "11111111111111111111111111111111111111111111", "11111", "111111111111111","111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111111", "111111111111", "1111111", "11111111111", "111111111111111111", 5, "S", "S" };
                    Motor.Conexao.Insert(Constante.Tabela.Permicoes, colunas, valores);


                }
                //Motivoisensao

                if (Controller.ContaRegisto(Constante.Tabela.Motivoisensao) == 0)
                {
                    string[] cod = { "M11", "M12", "M13", "M14", "M15", "M17", "M18", "M19", "M20", "M30",
                    "M31", "M32", "M33", "M34", "M35", "M36", "M37", "M38" };
                    string[] motivos = { "Isento Artigo 12.º b) do CIVA", "Isento Artigo 12.º c) do CIVA", "Isento Artigo 12.º d) do CIVA",
                    "Isento Artigo 12.º e) do CIVA", "Isento Artigo 12.º f) do CIVA", "Isento Artigo 12.º h) do CIVA","Isento Artigo 12.º i) do CIVA",
                    "Isento Artigo 12.º j) do CIVA","Isento Artigo 12.º k) do CIVA", "Isento Artigo 15.º 1 a) do CIVA", "Isento Artigo 15.º 1 b) do CIVA",
                    "Isento Artigo 15.º 1 c) do CIVA" , "Isento Artigo 15.º 1 d) do CIVA", "Isento Artigo 15.º 1 e) do CIVA" , "Isento Artigo 15.º 1 f) do CIVA",
                     "Isento Artigo 15.º 1 g) do CIVA", "Isento Artigo 15.º 1 h) do CIVA", "Isento Artigo 15.º 1 i) do CIVA" };
                    // Each val pair is written to these two columns in order: the isenção code
                    // first, then its Motivo text.
                    string[] col = { Constante.Campo.CodigoIsencao, Constante.Campo.Motivo };

                    // The loop runs to cod.Length and reads motivos with the same index, so both
                    // arrays must stay the same length and aligned; each currently holds eighteen
                    // entries. Example: i = 0 inserts "M11" with the first motivo, and i = 9
                    // inserts "M30" with "Isento Artigo 15.º 1 a) do CIVA".
                    for (int i = 0; i < cod.Length; i++)
                    {

                        string[] val = { cod[i], motivos[i] };
                        Motor.Conexao.Insert(Constante.Tabela.Motivoisensao, col, val);
                    }

                }

                //Impostos e Taxas
                if (Controller.ContaRegisto(ImpostoRentatix.Tabela) < 3)
                {

                    ImpostoRentatix imp1 = new ImpostoRentatix();
                    imp1.Descricao = "IMPOSTO SOBRE O VALOR ACRESCENTADO";
                    imp1.Abreviatura = "IVA";

                    imp1.Inserir();

                    ImpostoRentatix imp2 = new ImpostoRentatix();
                    imp2.Descricao = "RETENÇÃO NA FONTE";
                    imp2.Abreviatura = "RETENÇÃO";
                    imp2.Inserir();

                    ImpostoRentatix imp3 = new ImpostoRentatix();
                    imp3.Descricao = "CONTRIBUIÇÃO PARA FORMAÇÃO DE QUADROS";
                    imp3.Abreviatura = "FORMAÇÃO";
                    imp3.Inserir();
                }


                // Same pattern with seven: when the rate table holds fewer than seven rows, all
                // seven rates are inserted. Every rate finds its tax by the full description text,
                // so a change to a description in the block above must be mirrored here. Example:
                // "IVA 14%" resolves the IVA code and stores Taxa 14.
                if (Controller.ContaRegisto(TaxaImpostoRentatix.Tabela) < 7)
                {

                    TaxaImpostoRentatix tax = new TaxaImpostoRentatix();
                    tax.Descricao = "ISENTO";
                    // Each IVA rate repeats this lookup. The string must equal imp1's Descricao
                    // exactly.
                    tax.Imposto.Codigo = Motor.BuscarCodigoPelaDescricao(ImpostoRentatix.Tabela, "IMPOSTO SOBRE O VALOR ACRESCENTADO");
                    tax.Taxa = 0;

                    tax.Inserir();

                    tax = new TaxaImpostoRentatix();
                    tax.Descricao = "IVA 2%";
                    tax.Imposto.Codigo = Motor.BuscarCodigoPelaDescricao(ImpostoRentatix.Tabela, "IMPOSTO SOBRE O VALOR ACRESCENTADO");
                    tax.Taxa = 2;

                    tax.Inserir();

                    tax = new TaxaImpostoRentatix();
                    tax.Descricao = "IVA 5%";
                    tax.Imposto.Codigo = Motor.BuscarCodigoPelaDescricao(ImpostoRentatix.Tabela, "IMPOSTO SOBRE O VALOR ACRESCENTADO");
                    tax.Taxa = 5;

                    tax.Inserir();


                    tax = new TaxaImpostoRentatix();
                    tax.Descricao = "IVA 7%";
                    tax.Imposto.Codigo = Motor.BuscarCodigoPelaDescricao(ImpostoRentatix.Tabela, "IMPOSTO SOBRE O VALOR ACRESCENTADO");
                    tax.Taxa = 7;

                    tax.Inserir();

                    tax = new TaxaImpostoRentatix();
                    tax.Descricao = "IVA 14%";
                    tax.Imposto.Codigo = Motor.BuscarCodigoPelaDescricao(ImpostoRentatix.Tabela, "IMPOSTO SOBRE O VALOR ACRESCENTADO");
                    tax.Taxa = 14;

                    tax.Inserir();

                    tax = new TaxaImpostoRentatix();
                    tax.Descricao = "RETENÇÃO";
                    tax.Imposto.Codigo = Motor.BuscarCodigoPelaDescricao(ImpostoRentatix.Tabela, "RETENÇÃO NA FONTE");
                    // The retention rate is given as the text "6,5", with a comma, and converted
                    // through GetDouble, while the IVA rates are integer literals.
                    tax.Taxa = "6,5".GetDouble();

                    tax.Inserir();

                    tax = new TaxaImpostoRentatix();
                    tax.Descricao = "TAXA DE FORMAÇÃO";
                    tax.Imposto.Codigo = Motor.BuscarCodigoPelaDescricao(ImpostoRentatix.Tabela, "CONTRIBUIÇÃO PARA FORMAÇÃO DE QUADROS");
                    // Same conversion for the formation rate, written as "0,5".
                    tax.Taxa = "0,5".GetDouble();

                    tax.Inserir();


                }


                //FormaPagamento
                if (Controller.ContaRegisto(Constante.Tabela.FormaPagamento) == 0)
                {
                    // Four payment methods, inserted in this order with the shared single column.
                    String[] colunas = { Constante.Campo.Descricao };
                    Object[] valores = { "NUMERARIO" };
                    Motor.Conexao.Insert(Constante.Tabela.FormaPagamento, colunas, valores);

                    valores = new Object[] { "MULTICAIXA" };
                    Motor.Conexao.Insert(Constante.Tabela.FormaPagamento, colunas, valores);


                    valores = new Object[] { "TRANSFERENCIA" };
                    Motor.Conexao.Insert(Constante.Tabela.FormaPagamento, colunas, valores);


                    valores = new Object[] { "CONTA CLIENTE" };
                    Motor.Conexao.Insert(Constante.Tabela.FormaPagamento, colunas, valores);
                }



                //Combustivel
                if (Controller.ContaRegisto(Constante.Tabela.Combustivel) == 0)
                {
                    // Three fuel types, inserted the same way.
                    String[] colunas = { Constante.Campo.Descricao };
                    Object[] valores = { "ENERGIA ELECTRICA" };
                    Motor.Conexao.Insert(Constante.Tabela.Combustivel, colunas, valores);

                    valores = new Object[] { "GASOLEO" };
                    Motor.Conexao.Insert(Constante.Tabela.Combustivel, colunas, valores);


                    valores = new Object[] { "GASOLINA" };
                    Motor.Conexao.Insert(Constante.Tabela.Combustivel, colunas, valores);

                }




                //Bancos
                if (Controller.ContaRegisto(Constante.Tabela.Bancos) == 0)
                {
                    // Eight bank names, one Insert per name, reusing the shared column array.
                    String[] colunas = { Constante.Campo.Descricao };
                    Object[] valores = { "BANCO ANGOLANO DE INVESTIMENTO (BAI)" };
                    Motor.Conexao.Insert(Constante.Tabela.Bancos, colunas, valores);

                    valores = new Object[] { "BANCO BIC" };
                    Motor.Conexao.Insert(Constante.Tabela.Bancos, colunas, valores);


                    valores = new Object[] { "BANCO COMERCIAL ANGOLANO (BCA)" };
                    Motor.Conexao.Insert(Constante.Tabela.Bancos, colunas, valores);


                    valores = new Object[] { "BANCO DE FOMENTO ANGOLA (BFA)" };
                    Motor.Conexao.Insert(Constante.Tabela.Bancos, colunas, valores);

                    valores = new Object[] { "BANCO DE POUPANCA E CREDITO (BPC)" };
                    Motor.Conexao.Insert(Constante.Tabela.Bancos, colunas, valores);

                    valores = new Object[] { "BANCO ECONOMICO" };
                    Motor.Conexao.Insert(Constante.Tabela.Bancos, colunas, valores);

                    valores = new Object[] { "BANCO SOL" };
                    Motor.Conexao.Insert(Constante.Tabela.Bancos, colunas, valores);

                    valores = new Object[] { "STANDARD BANK DE ANGOLA (SCBA)" };
                    Motor.Conexao.Insert(Constante.Tabela.Bancos, colunas, valores);

                }

                
                //Funcionarios
                if (Controller.ContaRegisto(Constante.Tabela.Funcionarios) == 0)
                {

                    // The employee row carries only the entity code. The Entidades block must
                    // therefore have run, in this pass or an earlier one, for the lookup below to
                    // find a row.
                    FuncionariosRentatix infoFunc = new FuncionariosRentatix();

                    // Entities are found by Nome, not Descricao, which is why this uses
                    // BuscarCodigoPeloNome instead of the description lookup used elsewhere.
                    infoFunc.Entidade.Codigo = Motor.BuscarCodigoPeloNome(Comunicacao.EntidadeRentatix.Tabela, "ADMINISTRADOR");
                    infoFunc.Inserir();
                }

                //Usuarios
                if (Controller.ContaRegisto(Constante.Tabela.Usuarios) == 0)
                {
                    // Default user. Its profile and employee codes are both found by lookup, and
                    // Status, StatusPass and SomentePOS are set to fixed values.
                    UsuariosRentatix InfoUser = new UsuariosRentatix();
                    InfoUser.Username = "admin";
                    // The password is passed through EncryptN before it is assigned.
                    InfoUser.Password = RentatixCryptography.EncryptN("rentatix");
                    // OldPassword is set to an empty string, not left null.
                    InfoUser.OldPassword = "";
                    // Profile code found by the Constante.Perfil.ADMINISTRADOR description, which
                    // must match the profile row inserted near the start of this method.
                    InfoUser.Perfil.Codigo = Motor.BuscarCodigoPelaDescricao(Constante.Tabela.Perfil, Constante.Perfil.ADMINISTRADOR);
                    // Nested lookup: the entity code found by name is passed to
                    // BuscarPorCodEntidade, which maps it to the employee row created in the block
                    // above.
                    InfoUser.Funcionario.Codigo = FuncionariosRentatix.BuscarPorCodEntidade(Motor.BuscarCodigoPeloNome(Comunicacao.EntidadeRentatix.Tabela, "ADMINISTRADOR"));
                    InfoUser.Status = 1;
                    InfoUser.StatusPass = 5;
                    InfoUser.SomentePOS = "N";
                    InfoUser.Inserir();
                }


                //EstadoPecas
                if (Controller.ContaRegisto(Constante.Tabela.EstadoPecas) == 0)
                {
                    // Four piece states from Constante.EstadoPecas, inserted in the order their
                    // constants appear here.
                    String[] colunas = { Constante.Campo.Descricao };
                    Object[] valores = { Constante.EstadoPecas.PENDENTE };
                    Motor.Conexao.Insert(Constante.Tabela.EstadoPecas, colunas, valores);

                    valores = new Object[] { Constante.EstadoPecas.FINALIZADO };
                    Motor.Conexao.Insert(Constante.Tabela.EstadoPecas, colunas, valores);


                    valores = new Object[] { Constante.EstadoPecas.ENTREGUE };
                    Motor.Conexao.Insert(Constante.Tabela.EstadoPecas, colunas, valores);


                    valores = new Object[] { Constante.EstadoPecas.ANULADO };
                    Motor.Conexao.Insert(Constante.Tabela.EstadoPecas, colunas, valores);
                }

                // These maintenance steps run on every call, not only on an empty database. They
                // share one silent catch, so the first statement that throws skips every statement
                // after it in this block. Seeding still continues with GravarTipoDocumentos.
                try
                {
                    // Adds LAVANDARIA when no module description matches it. This covers a module
                    // table that already held rows, where the empty-table block above was skipped.
                    // The constant sits inside a LIKE pattern with no wildcards, so only an exact
                    // text match counts.
                    if (Controller.ContaRegisto(Constante.Tabela.Modulos, $"Descricao like '{Constante.Modulos.LAVANDARIA}'") == 0)
                    {
                        String[] colunas = { Constante.Campo.Descricao };
                        Object[] valores = { Constante.Modulos.LAVANDARIA };
                        Motor.Conexao.Insert(Constante.Tabela.Modulos, colunas, valores);

                    }

                    // Same check for ENERGIA, which the initial module list does not include. On a
                    // fresh database it is added here, after the five modules above.
                    if (Controller.ContaRegisto(Constante.Tabela.Modulos, $"Descricao like '{Constante.Modulos.ENERGIA}'") == 0)
                    {
                        string[] colunas = { Constante.Campo.Descricao };
                        object[] valores = { Constante.Modulos.ENERGIA };
                        Motor.Conexao.Insert(Constante.Tabela.Modulos, colunas, valores);
                    }

                    // Schema statements are sent through Select, and the column definitions are
                    // restated on every run. The first statement qualifies the table with the
                    // database name from Definicoes.BancoDadosNome. The second relies on the
                    // connection's current database.
                    Motor.Conexao.Select($@"ALTER TABLE `{Definicoes.BancoDadosNome}`.`confirmarturno` 
                                        CHANGE COLUMN `Data` `Data` DATETIME NULL DEFAULT NULL ;");

                    Motor.Conexao.Select($@"ALTER TABLE `stocksaida` 
                    CHANGE COLUMN `Desconto` `Desconto` DECIMAL(30,20) NULL DEFAULT NULL ;
                ");

                    // Removes the isenção codes M02 and M04, which the seed list above never
                    // inserts.
                    Motor.Conexao.Select($"Delete from {Constante.Tabela.Motivoisensao} where {Constante.Campo.CodigoIsencao}='M02' or {Constante.Campo.CodigoIsencao}='M04';");

                    // Replaces null Multa values in stocksaida with 0.
                    Motor.Conexao.Select("UPDATE `stocksaida` SET `Multa`=0 WHERE `Multa` is null;");
                    // Fills null CodModulo values in acessos with the current Motor.Modulo, so
                    // Motor.Modulo has to be set before DadosPadrao runs. The value is placed
                    // directly into the SQL text.
                    Motor.Conexao.Select($"UPDATE `acessos` SET `CodModulo`={Motor.Modulo} WHERE `CodModulo` is null;");
                }
                catch { }
                // Document types and accesses are written on every run, outside the empty-table
                // guards. An exception from GravarAcessos reaches the outer catch and leaves the
                // result false, while GravarTipoDocumentos catches errors per item.
                GravarTipoDocumentos();
                AcessoRentatix.GravarAcessos();


                // Reached only when every step above finished or had its error swallowed by an
                // inner handler.
                sucess = true;
            }
            catch (Exception)
            {

            }

            return sucess;
        }

        /// <summary>
        /// Registers each document type with an abbreviation, a financial effect, a stock effect
        /// and a Pos flag of 1 or 0. Each call inserts or updates by description, so running this
        /// on every start keeps existing rows in line with the values listed here. Calls are
        /// independent: one failure does not stop the next.
        /// </summary>
        public void GravarTipoDocumentos()
        {
            // Example: FACTURA is stored with abbreviation FT, financial effect CREDITO, stock
            // effect DEBITO and Pos 1. The NOTA_DE_CREDITO line below swaps the two effects and
            // uses Pos 0.
            AdicionaOperacao(Constante.TipoDocumentos.FACTURA, "FT", "CREDITO", "DEBITO", 1);
            AdicionaOperacao(Constante.TipoDocumentos.Factura_Recibo, "FR", "CREDITO", "DEBITO", 1);
            AdicionaOperacao(Constante.TipoDocumentos.PROFORMA, "PP", "ISENTO", "ISENTO", 1);
            AdicionaOperacao(Constante.TipoDocumentos.ORCAMENTO, "OR", "ISENTO", "ISENTO", 1);
            AdicionaOperacao(Constante.TipoDocumentos.NOTA_DE_CREDITO, "NC", "DEBITO", "CREDITO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.CONSULTA_DE_MESA, "CM", "ISENTO", "ISENTO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.CREDITO, "CR", "CREDITO", "ISENTO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.DEBITO, "DE", "DEBITO", "ISENTO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.RECIBO, "RG", "CREDITO", "ISENTO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.COMPRA, "CP", "DEBITO", "CREDITO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.AJUSTOSTOCK, "AJ", "ISENTO", "CREDITO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.BAIXA, "BX", "ISENTO", "DEBITO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.INVENTARIO, "IV", "ISENTO", "ISENTO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.GUIA_DE_REMESSA, "GR", "ISENTO", "ISENTO", 1);
            AdicionaOperacao(Constante.TipoDocumentos.GUIA_DE_TRANSPORTE, "GT", "ISENTO", "DEBITO", 1);
            AdicionaOperacao(Constante.TipoDocumentos.Transferencia, "TF", "ISENTO", "CREDITO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.ORDEMSERVICO, "OS", "ISENTO", "DEBITO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.Reserva, "RS", "ISENTO", "ISENTO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.Salario, "SR", "ISENTO", "ISENTO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.TransferenciaCredito, "TC", "CREDITO", "ISENTO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.TransferenciaDebito, "TD", "DEBITO", "ISENTO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.MatriculaConfirmacao, "MC", "ISENTO", "ISENTO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.NOTA_DE_DEBITO, "ND", "CREDITO", "DEBITO", 1);

            AdicionaOperacao(Constante.TipoDocumentos.CARREGAMENTO, "CC", "CREDITO", "ISENTO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.CONTRATO, "CB", "CREDITO", "ISENTO", 0);

            AdicionaOperacao(Constante.TipoDocumentos.MarcacaoConsula, "MC", "ISENTO", "ISENTO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.Microcredito, "MI", "CREDITO", "ISENTO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.DEVOLUCAO_AO_FORNECEDOR, "DF", "CREDITO", "DEBITO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.PAGAMENTO_FORNECEDOR, "PF", "DEBITO", "ISENTO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.NotaEntrega, "NE", "ISENTO", "ISENTO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.DEPOSITO_CONTA_CORRENTE, "DC", "CREDITO", "ISENTO", 0);
            AdicionaOperacao(Constante.TipoDocumentos.NOTA_DE_PAGAMENTO, "NP", "DEBITO", "ISENTO", 0);
            // T-VAL is the only abbreviation here longer than two characters.
            AdicionaOperacao(Constante.TipoDocumentos.TRANSFERENCIADEVALOR, "T-VAL", "ISENTO", "ISENTO", 0);
        }

        /// <summary>
        /// Inserts or updates one document type. It shows the description as progress text, then
        /// selects the Codigo of a row whose description matches through LIKE. With no row it
        /// inserts; otherwise it updates all five columns of the first match. Any exception is
        /// swallowed, so one failing type leaves the others unaffected.
        /// </summary>
        private void AdicionaOperacao(string Descricao, string Abre, string Financeiro, string Stock, int Pos)
        {
            // The progress text is set before the database work, so it is shown even when the call
            // then fails.
            Motor.Carrega.MensagemProcessamento = Descricao;

            try
            {
                // The description text goes straight into the LIKE pattern, between single quotes.
                string sql = $"SELECT Codigo from {Constante.Tabela.TipoDocumento} where {Constante.Campo.Descricao} Like '{Descricao}'";
                DataTable TDados = Motor.Conexao.Select(sql);

                // The same column and value arrays serve both branches, so the insert and the
                // update write identical fields.
                String[] colunas = { Constante.Campo.Descricao, Constante.Campo.Abreviatura, Constante.Campo.Financeiro, Constante.Campo.Stock, Constante.Campo.Pos };
                Object[] valores = { Descricao, Abre, Financeiro, Stock, Pos };

               
                if (TDados.Rows.Count == 0)
                {
                    Motor.Conexao.Insert(Constante.Tabela.TipoDocumento, colunas, valores);
                }
                else
                {
                    // Rows[0][0] is the Codigo column selected above, converted with GetNumero.
                    // When several rows match, only the first one returned is updated.
                    Motor.Conexao.Update(Constante.Tabela.TipoDocumento, colunas, valores, TDados.Rows[0][0].GetNumero());
                }
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Static helper for single-column lookup tables. For each string it sets the progress
        /// message, upper-cases the text and inserts it into the Descricao column of the given
        /// table. Each item has its own try, so a failed insert skips only that item. An empty
        /// array inserts nothing; a null array throws at Lista.Length, outside the try.
        /// </summary>
        public static void InserirLista(String Tabela, String[] Lista)
        {
            int Contador = 0;
            while (Contador < Lista.Length)
            {
                try
                {
                    // The message shows the original casing; only the stored value is upper-cased.
                    Motor.Carrega.MensagemProcessamento = Lista[Contador].ToString();
                    String[] colunas = { Constante.Campo.Descricao };
                    // ToUpper uses the current culture, so accented letters follow that culture's
                    // rules. ToString on a string returns the same string.
                    Object[] valores = { Lista[Contador].ToString().ToUpper() };
                    Motor.Conexao.Insert(Tabela, colunas, valores);
                }
                catch (Exception)
                {

                }
                // The increment sits outside the try, so the loop always advances, even after a
                // failed insert.
                Contador++;
            }
        }


        /// <summary>
        /// Inserts every name from Paises() into the countries table, upper-cased and in list
        /// order. Each name has its own try, so a failing name is skipped. Example: "Angola" is
        /// stored as ANGOLA, and "Canadá" as CANADÁ.
        /// </summary>
        public void InserirPaises()
        {
            List<string> Lista = new List<string>();
            Lista = Paises();
            int Contador = 0;
            while (Contador < Lista.Count)
            {
                try
                {

                    String[] colunas = { Constante.Campo.Descricao };
                    Object[] valores = { Lista[Contador].ToString().ToUpper() };

                    Motor.Conexao.Insert(Constante.Tabela.Paises, colunas, valores);
                }
                catch (Exception)
                {

                }

                Contador++;
            }
        }

        /// <summary>
        /// Builds a new list on every call, so callers may change it freely. Angola is the first
        /// entry; the province block writes country code 1 without looking the country up.
        /// </summary>
        public static List<string> Paises()
        {
            List<string> Lista = new List<string>();
            Lista.Add("Angola");
            Lista.Add("Africa do Sul");
            Lista.Add("Albania");
            Lista.Add("Alemanha");
            Lista.Add("Andorra");
            Lista.Add("Anguilla");
            Lista.Add("Antigua");
            Lista.Add("Arabia Saudita");
            Lista.Add("Argentina");
            Lista.Add("Armênia");
            Lista.Add("Aruba");
            Lista.Add("Australia");
            Lista.Add("Austria");
            Lista.Add("Azerbaijao");
            Lista.Add("Bahamas");
            Lista.Add("Bahrein");
            Lista.Add("Bangladesh");
            Lista.Add("Barbados");
            Lista.Add("Belgica");
            Lista.Add("Benin");
            Lista.Add("Bermudas");
            Lista.Add("Botswana");
            Lista.Add("Brasil");
            Lista.Add("Brunei");
            Lista.Add("Bulgaria");
            Lista.Add("Burkina Fasso");
            Lista.Add("butao");
            Lista.Add("Cabo Verde");
            Lista.Add("Camarões");
            Lista.Add("Cambodja");
            Lista.Add("Canadá");
            Lista.Add("Cazaquistao");
            Lista.Add("TChade");
            Lista.Add("Chile");
            Lista.Add("China");
            Lista.Add("Cidade do Vaticano");
            Lista.Add("Colômbia");
            Lista.Add("Congo Democratico");
            Lista.Add("Congo Brazaville");
            Lista.Add("Coréia do Sul");
            Lista.Add("Costa do Marfim");
            Lista.Add("Costa Rica");
            Lista.Add("Croácia");
            Lista.Add("Dinamarca");
            Lista.Add("Djibuti");
            Lista.Add("Dominica");
            Lista.Add("Estados Unidos da America");
            Lista.Add("Egipto");
            Lista.Add("El Salvador");
            Lista.Add("Emirados Árabes Unidos");
            Lista.Add("Equador");
            Lista.Add("Eritréia");
            Lista.Add("Escócia");
            Lista.Add("Eslováquia");
            Lista.Add("Eslovênia");
            Lista.Add("Espanha");
            Lista.Add("Estônia");
            Lista.Add("Etiópia");
            Lista.Add("Fiji");
            Lista.Add("Filipinas");
            Lista.Add("Finlândia");
            Lista.Add("França");
            Lista.Add("Gabao");
            Lista.Add("Gâmbia");
            Lista.Add("Gana");
            Lista.Add("Geórgia");
            Lista.Add("Gibraltar");
            Lista.Add("Granada");
            Lista.Add("Grécia");
            Lista.Add("Guadalupe");
            Lista.Add("Guam");
            Lista.Add("Guatemala");
            Lista.Add("Guiana");
            Lista.Add("Guiana Francesa");
            Lista.Add("Guiné-bissau");
            Lista.Add("Haiti");
            Lista.Add("Holanda");
            Lista.Add("Honduras");
            Lista.Add("Hong Kong");
            Lista.Add("Hungria");
            Lista.Add("Yemen");
            Lista.Add("Ilhas Cayman");
            Lista.Add("Ilhas Cook");
            Lista.Add("Ilhas Curaçao");
            Lista.Add("Ilhas Marshall");
            Lista.Add("Ilhas Turks & Caicos");
            Lista.Add("Ilhas Virgens (brit.)");
            Lista.Add("Ilhas Virgens(amer.)");
            Lista.Add("Ilhas Wallis e Futuna");
            Lista.Add("Índia");
            Lista.Add("Indonésia");
            Lista.Add("Inglaterra");
            Lista.Add("Irlanda");
            Lista.Add("Islândia");
            Lista.Add("Israel");
            Lista.Add("Itália");
            Lista.Add("Jamaica");
            Lista.Add("Japao");
            Lista.Add("Jordânia");
            Lista.Add("Kwait");
            Lista.Add("Letónia");
            Lista.Add("Líbano");
            Lista.Add("Liechtenstein");
            Lista.Add("Lituânia");
            Lista.Add("Luxemburgo");
            Lista.Add("Macau");
            Lista.Add("Macedônia");
            Lista.Add("Madagascar");
            Lista.Add("Malásia");
            Lista.Add("Malawi");
            Lista.Add("Mali");
            Lista.Add("Malta");
            Lista.Add("Marrocos");
            Lista.Add("Martinica");
            Lista.Add("Mauritânia");
            Lista.Add("Mauricias");
            Lista.Add("México");
            Lista.Add("Moldova");
            Lista.Add("Mônaco");
            Lista.Add("Montserrat");
            Lista.Add("Nepal");
            Lista.Add("Nicarágua");
            Lista.Add("Niger");
            Lista.Add("Nigéria");
            Lista.Add("Noruega");
            Lista.Add("Nova Caledônia");
            Lista.Add("Nova Zelândia");
            Lista.Add("Oma");
            Lista.Add("Palau");
            Lista.Add("Panamá");
            Lista.Add("Papua-nova Guiné");
            Lista.Add("Paquistao");
            Lista.Add("Peru");
            Lista.Add("Polinésia Francesa");
            Lista.Add("Polônia");
            Lista.Add("Porto Rico");
            Lista.Add("Portugal");
            Lista.Add("Qatar");
            Lista.Add("Quênia");
            Lista.Add("República Dominicana");
            Lista.Add("República Tcheca");
            Lista.Add("Reunion");
            Lista.Add("Romênia");
            Lista.Add("Ruanda");
            Lista.Add("Russia");
            Lista.Add("Saipan");
            Lista.Add("Samoa Americana");
            Lista.Add("Senegal");
            Lista.Add("Serra Leoa");
            Lista.Add("Seychelles");
            Lista.Add("Singapura");
            Lista.Add("Siria");
            Lista.Add("Sri Lanka");
            Lista.Add("St. Kitts & Nevis");
            Lista.Add("St. Lúcia");
            Lista.Add("St. Vincent");
            Lista.Add("Sudao do Norte");
            Lista.Add("Sudao do Sul");
            Lista.Add("Suécia");
            Lista.Add("Suiça");
            Lista.Add("Suriname");
            Lista.Add("Tailândia");
            Lista.Add("Taiwan");
            Lista.Add("Tanzânia");
            Lista.Add("Togo");
            Lista.Add("Trinidad & Tobago");
            Lista.Add("Tunísia");
            Lista.Add("Turquia");
            Lista.Add("Ucrânia");
            Lista.Add("Uganda");
            Lista.Add("Uruguai");
            Lista.Add("Venezuela");
            Lista.Add("Vietname");
            Lista.Add("Zaire");
            Lista.Add("Zâmbia");
            Lista.Add("Zimbábue");
            return Lista;
        }
        #endregion

        #region "Configurações"
        /// <summary>
        /// Inserts default settings rows for the current company and module, one per configuration
        /// table. Each row is inserted only when no row already matches CodEmpresa and CodModulo.
        /// Motor.Empresa and Motor.Modulo must be set beforehand, since both go into the criteria
        /// and the stored values. All blocks share one catch, so an exception stops the remaining
        /// tables for this call without any error reaching the caller.
        /// </summary>
        public static void GravarConfig()
        {
            try
            {
                // Finance defaults. The decimal values are passed as dot-decimal strings ("6.50",
                // "20000.00", "7.00"), and 6.50 equals the RETENÇÃO rate seeded in DadosPadrao.
                if (Motor.BuscarTabela_com_Criterio(Constante.Tabela.Conf_financa, $"CodEmpresa = {Motor.Empresa.Codigo} and CodModulo = {Motor.Modulo}").Rows.Count == 0)
                {
                    String[] colunas = { Constante.Campo.TaxaRetencao, Constante.Campo.TaxaFormacao, Constante.Campo.ValorRetencao, Constante.Campo.Retencaoinfo, Constante.Campo.SeloImposto, Constante.Campo.Limitedebito, Constante.Campo.CodModulo, Constante.Campo.CodEmpresa };
                    Object[] valores = { "6.50", "0.00", "20000.00", 'N', "7.00", 'S', Motor.Modulo, Motor.Empresa.Codigo };
                    Motor.Conexao.Insert(Constante.Tabela.Conf_financa, colunas, valores);
                }

                if (Motor.BuscarTabela_com_Criterio(Constante.Tabela.Conf_papel, $"CodEmpresa = {Motor.Empresa.Codigo} and CodModulo = {Motor.Modulo}").Rows.Count == 0)
                {

                    String[] colunas = { Constante.Campo.FR, Constante.Campo.FT, Constante.Campo.RC, Constante.Campo.ORC, Constante.Campo.PF, Constante.Campo.OT, Constante.Campo.PD, Constante.Campo.OS, Constante.Campo.CodModulo, Constante.Campo.CodEmpresa };
                    // Paper settings per document kind: FT and OT are set to 1 and the other six
                    // to 0, followed by the module and company codes.
                    Object[] valores = { 0, 1, 0, 0, 0, 1, 0, 0, Motor.Modulo, Motor.Empresa.Codigo };
                    Motor.Conexao.Insert(Constante.Tabela.Conf_papel, colunas, valores);
                }

                if (Motor.BuscarTabela_com_Criterio(Constante.Tabela.Conf_postovenda, $"CodEmpresa = {Motor.Empresa.Codigo} and CodModulo = {Motor.Modulo}").Rows.Count == 0)
                {
                    // Point-of-sale defaults: sixteen columns matched by position to sixteen
                    // values. Pos, Documento, Prazo, Multa and DiaMulta receive 2, 1, 7, 0 and 10,
                    // and Observacao receives a fixed text.
                    String[] colunas = { Constante.Campo.Altenativo, Constante.Campo.Insufiente, Constante.Campo.Modograde, Constante.Campo.Leitorbarra, Constante.Campo.Quantidade, Constante.Campo.Ordenaralfabeto, Constante.Campo.Monstraimposto, Constante.Campo.Saidaporpedido, Constante.Campo.Pos, Constante.Campo.CodModulo, Constante.Campo.Documento, Constante.Campo.Prazo, Constante.Campo.Multa, Constante.Campo.DiaMulta, Constante.Campo.Observacao, Constante.Campo.CodEmpresa };
                    Object[] valores = { 'N', 'N', 'S', 'N', 'N', 'N', 'S', 'N', 2, Motor.Modulo, 1, 7, 0, 10, "As reclamações devem ser efetuadas até 7 dias antes da entrega.", Motor.Empresa.Codigo };
                    Motor.Conexao.Insert(Constante.Tabela.Conf_postovenda, colunas, valores);
                }

                if (Motor.BuscarTabela_com_Criterio(Constante.Tabela.Conf_print, $"CodEmpresa = {Motor.Empresa.Codigo} and CodModulo = {Motor.Modulo}").Rows.Count == 0)
                {
                    String[] colunas = { Constante.Campo.CopiasA4, Constante.Campo.CopiasTictet, Constante.Campo.Visualizar, Constante.Campo.CopiasPedido, Constante.Campo.VisualizarPedido, Constante.Campo.CodModulo, Constante.Campo.CodEmpresa };
                    // Print defaults: one A4 copy, one ticket copy and one order copy; Visualizar
                    // is 'S' and VisualizarPedido is 'N'.
                    Object[] valores = { 1, 1, 'S', 1, 'N', Motor.Modulo, Motor.Empresa.Codigo };
                    Motor.Conexao.Insert(Constante.Tabela.Conf_print, colunas, valores);
                }

                if (Motor.BuscarTabela_com_Criterio(Constante.Tabela.Conf_seguranca, $"CodEmpresa = {Motor.Empresa.Codigo} and CodModulo = {Motor.Modulo}").Rows.Count == 0)
                {
                    String[] colunas = { Constante.Campo.Diaexpiracao, Constante.Campo.Minimo, Constante.Campo.Maiscula, Constante.Campo.Menoscula, Constante.Campo.Numero, Constante.Campo.Especial, Constante.Campo.Copiaauto, Constante.Campo.CodModulo, Constante.Campo.CodEmpresa };
                    // Security defaults: Diaexpiracao is 30, Minimo and the four character-class
                    // flags are 'N', and Copiaauto is 'S'.
                    Object[] valores = { 30, 'N', 'N', 'N', 'N', 'N', 'S', Motor.Modulo, Motor.Empresa.Codigo };
                    Motor.Conexao.Insert(Constante.Tabela.Conf_seguranca, colunas, valores);
                }



                if (Motor.BuscarTabela_com_Criterio(Constante.Tabela.Conf_sistemdesempenho, $"CodEmpresa = {Motor.Empresa.Codigo} and CodModulo = {Motor.Modulo}").Rows.Count == 0)
                {
                    String[] colunas = { Constante.Campo.Prazo, Constante.Campo.Entradacadastro, Constante.Campo.Recalcular, Constante.Campo.Comprar, Constante.Campo.Relatonline, Constante.Campo.Otimizar, Constante.Campo.Eliminarsegur, Constante.Campo.Eliminarsegurdia, Constante.Campo.CodModulo, Constante.Campo.CodEmpresa };
                    // Performance defaults: Prazo 17 and Eliminarsegurdia 60 are the two numeric
                    // settings; the other columns before the module and company codes are 'S'/'N'
                    // flags.
                    Object[] valores = { 17, 'N', 'N', 'S', 'N', 'S', 'S', 60, Motor.Modulo, Motor.Empresa.Codigo };
                    Motor.Conexao.Insert(Constante.Tabela.Conf_sistemdesempenho, colunas, valores);
                }

                if (Motor.BuscarTabela_com_Criterio(Constante.Tabela.Conf_assistente, $"CodEmpresa = {Motor.Empresa.Codigo} and CodModulo = {Motor.Modulo}").Rows.Count == 0)
                {
                }
            }
            catch (System.Exception)
            {
                
            }
        }
        #endregion

    }
}
