using System;
using System.Collections;
using System.Collections.Generic;

namespace QuadeRex
{
    public interface _DYTMCOrdEvents_Event {
    }
}
