/*
 * Kinds of primary expression: identifiers, method calls, subscriptions, parenthesized
 * expressions, text, terminals and dictionaries.
 */
namespace Editor.Parser
{
    enum PrimaryType
    {
        identifier,
        Method,
        Subscription,
        ParenExpression,
        Text,
        Terminal,
        Dictionary,
    }
}
