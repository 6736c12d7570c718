/*
 * Describes one table column for schema building: its name, type text, and flags for
 * auto-increment, primary key, uniqueness and nullability, plus a default value and an optional
 * foreign key. Most constructors copy their arguments into the public fields and leave the rest at
 * the field initializers. The two params-based constructors instead turn a list of Atributos
 * values into those flags, and they raise an exception naming the column when a foreign key is
 * requested without a key definition.
 */
using System;

namespace ObteTo.Database
{
    public class Campo : ObteTo.Definicoes.Constante.Campo
    {
        /// <summary>
        /// Flags accepted by the params constructors: each value sets one of the boolean fields,
        /// except CHAVE_ESTRANGEIRA, which only checks that a key definition was supplied.
        /// </summary>
        public enum Atributos
        {
            UNICO = 1,
            NULL = 2,
            CHAVE_PRIMARIA = 3,
            AUTO_INCREMENTO = 4,
            CHAVE_ESTRANGEIRA = 5,
            NOT_NULL = 6,
        }

        public string Nome = null, Erro = null, Tipo = null;
        public bool AutoIncremento = false;
        public Object Default = "";
        public bool ChavePrimaria = false;
        public bool Unique = false;
        /// <summary>
        /// Columns are nullable unless a constructor sets this to false.
        /// </summary>
        public bool _Null = true;
        /// <summary>
        /// Stays null unless a constructor receives a key.
        /// </summary>
        public ChaveEstrangeira _ChaveEstrangeira = null;

        #region Construtores

        public Campo(string Nome, string Tipo)
        {
            this.Nome = Nome;
            this.Tipo = Tipo;
        }

        public Campo(string Nome, string Tipo, bool AutoIncremento)
        {
            this.Nome = Nome;
            this.Tipo = Tipo;
            this.AutoIncremento = AutoIncremento;
        }

        public Campo(string Nome, string Tipo, bool AutoIncremento, bool ChavePrimaria)
        {
            this.Nome = Nome;
            this.Tipo = Tipo;
            this.AutoIncremento = AutoIncremento;
            this.ChavePrimaria = ChavePrimaria;
        }

        public Campo(string Nome, string Tipo, bool AutoIncremento, object Default)
        {
            this.Nome = Nome;
            this.Tipo = Tipo;
            this.AutoIncremento = AutoIncremento;
            this.Default = Default;
        }

        public Campo(string Nome, string Tipo, bool AutoIncremento, object Default, bool ChavePrimaria)
        {
            this.Nome = Nome;
            this.Tipo = Tipo;
            this.AutoIncremento = AutoIncremento;
            this.Default = Default;
            this.ChavePrimaria = ChavePrimaria;
        }

        public Campo(bool Unique, string Nome, string Tipo)
        {
            this.Nome = Nome;
            this.Tipo = Tipo;
            this.Unique = Unique;
        }

        /// <summary>
        /// Attributes are applied in order, so when both NULL and NOT_NULL appear the later one
        /// decides: {NOT_NULL, NULL} leaves _Null true.
        /// </summary>
        public Campo(string Nome, string Tipo, params Atributos[] _atributos)
        {
            try
            {
                this.Nome = Nome;
                this.Tipo = Tipo;

                foreach (Atributos i in _atributos)
                {
                    if (i == Atributos.UNICO) Unique = true;
                    if (i == Atributos.NULL) _Null = true;
                    if (i == Atributos.CHAVE_PRIMARIA) ChavePrimaria = true;
                    // This constructor takes no key, so CHAVE_ESTRANGEIRA always makes this parse
                    // of a non-numeric string throw a FormatException, which the catch below
                    // replaces with the message naming the column.
                    if (i == Atributos.CHAVE_ESTRANGEIRA) int.Parse("Bug");
                    if (i == Atributos.AUTO_INCREMENTO) AutoIncremento = true;
                    if (i == Atributos.NOT_NULL) _Null = false;
                }
            }
            catch (Exception)
            {
                // Any exception raised in the block, not only the parse, is rethrown as this
                // generic Exception without the original as inner exception.
                throw new Exception("O campo \"" + Nome + "\" do tipo chave estrangeira deve conter a definição da chave.");
            }
        }

        public Campo(string Nome, string Tipo, ChaveEstrangeira chaveEstrangeira, params Atributos[] _atributos)
        {
            try
            {
                this.Nome = Nome;
                this.Tipo = Tipo;
                this._ChaveEstrangeira = chaveEstrangeira;

                foreach (Atributos i in _atributos)
                {
                    if (i == Atributos.UNICO) Unique = true;
                    if (i == Atributos.NULL) _Null = true;
                    if (i == Atributos.CHAVE_PRIMARIA) ChavePrimaria = true;
                    if (i == Atributos.CHAVE_ESTRANGEIRA)
                    {
                        // Only a null key combined with CHAVE_ESTRANGEIRA fails; a key passed
                        // without that attribute is still stored in _ChaveEstrangeira.
                        if (chaveEstrangeira == null) int.Parse("bug");
                    }
                    if (i == Atributos.AUTO_INCREMENTO) AutoIncremento = true;
                    if (i == Atributos.NOT_NULL) _Null = false;
                }
            }
            catch (Exception)
            {
                throw new Exception("O campo \"" + Nome + "\" do tipo chave estrangeira deve conter a definição da chave.");
            }
        }

        /// <summary>
        /// Sets uniqueness and nullability directly, e.g. (true, false, ...) gives a unique NOT
        /// NULL column.
        /// </summary>
        public Campo(bool Unique, bool _Null, string Nome, string Tipo)
        {
            this.Nome = Nome;
            this.Tipo = Tipo;
            this.Unique = Unique;
            this._Null = _Null;
        }

        public Campo(string Nome, string Tipo, ChaveEstrangeira _ChaveEstrangeira, bool _Null)
        {
            this.Nome = Nome;
            this.Tipo = Tipo;
            this._ChaveEstrangeira = _ChaveEstrangeira;
            this._Null = _Null;
        }

        public Campo(string Nome, string Tipo, ChaveEstrangeira _ChaveEstrangeira)
        {
            this.Nome = Nome;
            this.Tipo = Tipo;
            this._ChaveEstrangeira = _ChaveEstrangeira;
        }

        #endregion
    }
}
