/*
 * Wraps a sequence of document extensions, given as a collection or as separate arguments, and
 * exposes it unchanged through Extensions.
 */
using System.Collections.Generic;

namespace DALSARIO.MiTS.Common.VM.Renderers
{
  public class ExtensionContainer
  {
    public IEnumerable<IDocumentVMExtension> Extensions { get; }

    public ExtensionContainer(IEnumerable<IDocumentVMExtension> extensions)
    {
      Extensions = extensions;
    }

    public ExtensionContainer(params IDocumentVMExtension[] extensions)
    {
      Extensions = extensions;
    }
  }
}
