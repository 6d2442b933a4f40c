using System.Runtime.CompilerServices;

internal partial class CPPFilesManager : IFilesManager
{
}
