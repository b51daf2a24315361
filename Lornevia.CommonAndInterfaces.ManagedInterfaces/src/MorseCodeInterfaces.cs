/*
 * Builds a tree of Morse elements, with sentences holding words, words holding symbols and symbols
 * holding dot and dash tokens, and flattens it into one token sequence. Each level's GetAllTokens
 * gathers its children's tokens in order and puts a MorsePauseElement between neighbors. Each
 * pause is tagged with the level of the items it separates, and MorseSentence appends a single
 * sentence-level pause at the end. MorseProgressEventArgs reports progress through a sentence as
 * times and symbol counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lornevia.CommonAndInterfaces.ManagedInterfaces
{
    public class MorseProgressEventArgs : EventArgs
    {
        public readonly TimeSpan ElapsedTime;
        public readonly TimeSpan TotalTime;
        public readonly int CurrentSymbol;
        public readonly int TotalSymbols;
        public readonly IMorseSentence MorseCode;

        /// <summary>
        /// Values are stored as given. Nothing checks that elapsed time or current symbol stays
        /// within the totals.
        /// </summary>
        public MorseProgressEventArgs(TimeSpan elapsedTime, TimeSpan totalTime, int currentSymbol, int totalSymbols, IMorseSentence morseCode)
        {
            ElapsedTime = elapsedTime;
            TotalTime = totalTime;
            CurrentSymbol = currentSymbol;
            TotalSymbols = totalSymbols;
            MorseCode = morseCode;
        }
    }

    /// <summary>
    /// Root of the element tree. The two subclasses set IsComplexElement: true for containers,
    /// false for dots, dashes and pauses.
    /// </summary>
    public abstract class MorseElement
    {
        public MorseElementLevels ElementLevel { get; internal set; }

        public bool IsComplexElement { get; internal set; }

        protected MorseElement(MorseElementLevels elementLevel)
        {
            ElementLevel = elementLevel;
        }
    }

    /// <summary>
    /// Generic container whose children are complex elements. Words use it for symbols and
    /// sentences use it for words, while symbols flatten their basic tokens themselves.
    /// </summary>
    public class GenericComplexMorseElement<TContentType> : ComplexMorseElement, IComplexMorseElement
        where TContentType : ComplexMorseElement
    {
        public IList<TContentType> Content { get; internal set; }
              
        public GenericComplexMorseElement(IList<TContentType> content , MorseElementLevels elementLevel) : base(elementLevel)
        {
            Content = content;
        }
               
        /// <summary>
        /// Puts a pause before every child except the first. For example, a word of symbols A, B
        /// and C yields A's tokens, pause, B's tokens, pause, C's tokens. Empty Content gives an
        /// empty list, and null Content throws.
        /// </summary>
        public override IList<IBasicMorseElement> GetAllTokens()
        {
            var tokens = new List<IBasicMorseElement>();
            if (Content.Any())
            {
                int index = 0;
                var firstItems = Content[index].GetAllTokens();
                tokens.AddRange(firstItems);
                index = 1;

                for (; index < Content.Count; index++)
                {
                    // A new pause object is made for each gap. It takes the first child's level,
                    // which is every child's level because of the type constraint.
                    tokens.Add(new MorsePauseElement(Content.First().ElementLevel));
                    tokens.AddRange(Content[index].GetAllTokens());
                }
            }
            return tokens;
        }
    }

    /// <summary>
    /// Leaf element (dot, dash or pause). Flattening it yields the element alone.
    /// </summary>
    public abstract class BasicMorseElement : MorseElement, IBasicMorseElement
    {
        public MorseTokenTypes TokenTypes { get; internal set; }

        public virtual IList<IBasicMorseElement> GetAllTokens()
        {
            return MakeList();
        }

        /// <summary>
        /// Builds a fresh one-item list on each call, so callers may add to the result.
        /// </summary>
        protected IList<IBasicMorseElement> MakeList()
        {
            var list = new List<IBasicMorseElement>();
            
            list.Add(this);
                                    
            return list;
        }

        protected BasicMorseElement(MorseElementLevels elementLevel, MorseTokenTypes tokenTypes) : base(elementLevel)
        {
            TokenTypes = tokenTypes;
            IsComplexElement = false;
        }
    }

    /// <summary>
    /// Container base. Subclasses must supply GetAllTokens to flatten their own content.
    /// </summary>
    public abstract class ComplexMorseElement : MorseElement, IComplexMorseElement
    {
        public abstract IList<IBasicMorseElement> GetAllTokens();

        protected ComplexMorseElement(MorseElementLevels elementLevel) : base(elementLevel)
        {
            IsComplexElement = true;
        }
    }

    public class MorsePauseElement : BasicMorseElement
    {
        public MorsePauseElement(MorseElementLevels elementLevel) : base(elementLevel, MorseTokenTypes.MorsePause)
        {           
        }
    }

    public class MorseTokenElement : BasicMorseElement
    {
        /// <summary>
        /// The constructor is protected, so these factories are the only way to create tokens from
        /// outside. Both produce MorseToken-level elements.
        /// </summary>
        public static MorseTokenElement MakeDashToken()
        {
            return new MorseTokenElement(MorseTokenTypes.MorseDash);
        }

        public static MorseTokenElement MakeDotToken()
        {
            return new MorseTokenElement(MorseTokenTypes.MorseDot);
        }
      
        protected MorseTokenElement(MorseTokenTypes tokenTypes) : base(MorseElementLevels.MorseToken, tokenTypes)
        {
        }
    }

    public class MorseSymbolElement : ComplexMorseElement
    {
        public IList<MorseTokenElement> Tokens { get; internal set; }

        /// <summary>
        /// A '.' adds a dot, a '-' adds a dash, and any other character is ignored. For example,
        /// ".-x-" gives dot, dash, dash. A null string throws NullReferenceException.
        /// </summary>
        public MorseSymbolElement(string symbolString)
            : base(MorseElementLevels.MorseSymbol)
        {
            Tokens = new List<MorseTokenElement>();

            foreach (var symbol in symbolString)
            {
                if (symbol == '.')
                {
                    Tokens.Add(MorseTokenElement.MakeDotToken());
                }
                else if(symbol == '-')
                {
                    Tokens.Add(MorseTokenElement.MakeDashToken());
                }
            }
        }

        public MorseSymbolElement(IList<MorseTokenElement> tokens) : base(MorseElementLevels.MorseSymbol)
        {                     
            Tokens = tokens;
        }

        /// <summary>
        /// Interleaves tokens with token-level pauses. For example, dot, dash, dash becomes dot,
        /// pause, dash, pause, dash. One pause instance is reused for every gap within a call, and
        /// no trailing pause is added.
        /// </summary>
        public override IList<IBasicMorseElement> GetAllTokens()
        {
            var tokens = new List<IBasicMorseElement>();
            if (Tokens.Any())
            {
                var pauseToken = new MorsePauseElement(MorseElementLevels.MorseToken);

                tokens.Add(Tokens.First());

                for (int i = 1; i < Tokens.Count; i++)
                {
                    tokens.Add(pauseToken);
                    tokens.Add(Tokens[i]);
                }
            }
            return tokens;
        }
    }

    public class MorseWordElement : GenericComplexMorseElement<MorseSymbolElement>
    {
        public MorseWordElement(IList<MorseSymbolElement> symbols) : base(symbols, MorseElementLevels.MorseWord)
        {
        }
    }

    /// <summary>
    /// Top of the tree. It implements IMorseSentence so progress events can refer to it.
    /// </summary>
    public class MorseSentence : GenericComplexMorseElement<MorseWordElement>, IMorseSentence
    {
        public MorseSentence(IList<MorseWordElement> words) : base(words, MorseElementLevels.MorseSentence)
        {
           
        }

        /// <summary>
        /// Always appends one sentence-level pause, so an empty sentence yields just that pause. A
        /// sentence with one word holding one dot symbol yields dot, sentence pause.
        /// </summary>
        public override IList<IBasicMorseElement> GetAllTokens()
        {
            var list = base.GetAllTokens();

            list.Add(new MorsePauseElement(MorseElementLevels.MorseSentence));

            return list;
        }
    }
}
