/*
 * Attribute that holds one settable name string, given through its constructor and kept in Name.
 */
using System;
using Obdalio.Core;

namespace Obdalio.Business.THModule.Commands
{
    internal sealed class CommandsClassMapAttribute : Attribute
    {

        public string Name { get; set; }

        public CommandsClassMapAttribute(string name)
        {
            this.Name = name;
        }


    }
}
