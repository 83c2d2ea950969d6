/*
 * Computes a 64-bit hash of a byte array. Hash seeds its state from H, which does a per-byte
 * XOR-and-multiply pass followed by shift-and-add steps. It then folds M's result and a fixed mix
 * into d for each byte, moving the previous states through b and c. All arithmetic is on long and
 * wraps on overflow in the default unchecked context.
 */
using System.Security.Cryptography;


public class SecretHash
{
    /// <summary>
    /// Halves val n times, each step truncating toward zero: val 13 with n 2 gives 6, then 3, and
    /// -3 with n 1 gives -1.
    /// </summary>
    static long ShiftLeft(long val, int n)
    {
        for (int i = 0; i < n; ++i)
        {
            val /= 2;
        }
        return val;
    }

    static long H(byte[] input)
    {
        long hash = 2166136261;

        foreach(byte i in input)
        {
            char ch = (char) i;
            hash = (hash ^ ch) * 16777619;
        }
        hash += hash << 13;
        hash ^= ShiftLeft(hash, 7);
        hash += hash << 3;
        hash ^= ShiftLeft(hash, 17); 
        hash += hash << 5;

        return hash;
    }

    /// <summary>
    /// Only the returned c leaves this method; it depends on the byte in a and on the running b and
    /// c, followed by a final whole-value mix.
    /// </summary>
    static long M(long a, long b, long c)
    {
        a -= b;  a -= c;  a ^= (ShiftLeft(c,13));   
        b -= c;  b -= a;  b ^= (a << 8);  
        c -= a;  c -= b;  c ^= (ShiftLeft(b,13));
        c = a + 2127912214 + (a << 12);   
        c = a ^ 3345072700 ^ (ShiftLeft(a,19));   
        c = a + 374761393 + (a << 5);   
        c = a ^ 3042594569 ^ (ShiftLeft(a,16));

        a -= b;  a -= c;  a ^= (ShiftLeft(c,12));   
        b -= c;  b -= a;  b ^= (a << 16);  
        c = c + 374761393 + (c << 5);   
        c = c + 3550635116 ^ c << 9;   
        c -= a;  c -= b;  c ^= (ShiftLeft(b,5));
        c = a + 3550635116 ^ a << 9;   
        c = a + 4251993797 + (a << 3);   
        a -= b;  a -= c;  a ^= (ShiftLeft(c,3));   
        b -= c;  b -= a;  b ^= (a << 10);  
        c -= a;  c -= b;  c ^= (ShiftLeft(b,15));

        // Mix the whole value                                
        c = ~c + (c << 15);
        c ^= (ShiftLeft(c,12));
        c += (c << 2);
        c ^= (ShiftLeft(c,4));
        c *= 2057; 
        c ^= (ShiftLeft(c,16));
        c = c + 2127912214 + (c << 12);   
        c = c ^ 3345072700 ^ (ShiftLeft(c,19));  
        c = c + 4251993797 + (c << 3);   
        c = c ^ 3042594569 ^ (ShiftLeft(c,16));

        return c;
    }


    /// <summary>
    /// Empty input skips the loop and returns the starting d, 3837366192029221, unchanged; null
    /// input throws inside H's foreach.
    /// </summary>
    public static long Hash(byte[] input)
    {
        long a = H(input);
        long b = a * 7162271;
        long c = b * 431661;
        long d = 3837366192029221;

        foreach(byte i in input)
        {
            long val = i;

            d = d ^ M(val,b,c);
            d = ~d + (d << 15);
            d ^= (ShiftLeft(d,12));
            d += (d << 2);
            d ^= (ShiftLeft(d,4));
            d *= 2057; 
            d = d ^ (ShiftLeft(d,16));
            d += (d << 13);
            d ^= (ShiftLeft(d,7));
            d += (d << 3);
            d ^= (ShiftLeft(d,17));
            d += (d << 5); 

            // Shifting the old b into c and the new d into b makes each byte's M call depend on
            // the two previous states.
            c = b;
            b = d;
        }        

        return d;
    }

}
