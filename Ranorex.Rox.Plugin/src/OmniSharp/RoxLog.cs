/*
 * Empty type whose only role is to serve as a logger category.
 */
namespace OmniSharp;

internal sealed class RoxLog;
