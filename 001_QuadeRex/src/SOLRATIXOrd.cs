using System;
using System.Collections;
using System.Collections.Generic;

namespace QuadeRex
{
    public interface SOLRATIXOrd : QuadeRex._DYTMCOrd, QuadeRex._DYTMCOrdEvents_Event {
    }
}
