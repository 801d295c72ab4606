/*
 * Option enums for the spectro search scope, next-can messages and job-completion messages.
 * EveryCan is an alias of Yes and shares the value 0.
 */
namespace JaltaVan.Mix2WinNext.ViewModels.Shared.Enums
{
    public enum SpectroSearchMethod
    {
        NotSet = 0,
        Colors,
        Recipes,
        Both,
        All
    }
    public enum NextCanMessageOption
    {
        Yes,
        FirstCan,
        No,
        Unknown,
        EveryCan = Yes
    }

    public enum JobCompletionMessageOptions
    {
        Yes,
        No,
        ErrorsOnly
    }}
