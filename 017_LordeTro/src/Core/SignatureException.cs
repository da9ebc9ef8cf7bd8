/*
 * Declares an internal exception type whose only constructor passes its message unchanged to
 * Exception.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
namespace Core
{
internal class SignatureException:  Exception 
{
	public SignatureException(String message): base(message){} 
} 
}
