// Stand-in for the servo drive, which these machines lack: it is not the drive's firmware. It holds
// the holding registers of each slave, zero and then the values of a register image file, and has
// only the few behaviours that the tuning sequences need (see Write and ReadHoldingRegisters).
using System;
using System.Collections.Generic;
using System.IO;

namespace Stubs
{
    public class ServoDriveStub
    {
        private readonly Dictionary<ushort, ushort> _image = new Dictionary<ushort, ushort>();
        private readonly Dictionary<byte, ushort[]> _registers = new Dictionary<byte, ushort[]>();
        private readonly object _locker = new object();
        private bool _crcCheck = true;

        public bool TimerOpen { get; private set; }

        /// <param name="imageFile">"address value" lines, each number hex with 0x or decimal; # starts a comment.</param>
        public ServoDriveStub(string imageFile)
        {
            TimerOpen = true;
            foreach (var line in File.ReadAllLines(imageFile))
            {
                var fields = line.Split('#')[0].Split((char[]) null, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 2)
                {
                    _image[ParseWord(fields[0])] = ParseWord(fields[1]);
                }
            }
        }

        private static ushort ParseWord(string text)
        {
            return text.StartsWith("0x") ? Convert.ToUInt16(text, 16) : (ushort) int.Parse(text);
        }

        private ushort[] Registers(byte slaveAdd)
        {
            ushort[] registers;
            if (!_registers.TryGetValue(slaveAdd, out registers))
            {
                registers = new ushort[0x10000];
                foreach (var pair in _image)
                {
                    registers[pair.Key] = pair.Value;
                }
                _registers.Add(slaveAdd, registers);
            }
            return registers;
        }

        public short[] ReadHoldingRegisters(byte slaveAdd, ushort address, ushort count)
        {
            lock (_locker)
            {
                var registers = Registers(slaveAdd);
                var values = new short[count];
                for (var i = 0; i < count; i++)
                {
                    var register = (ushort) (address + i);
                    // UF-09 answers the register whose address was last written to FE-04.
                    values[i] = (short) registers[register == 0x1F09 ? registers[0x2E04] : register];
                    // A started tuning (UF-24 1 or 2) moves on by one stage at each read.
                    if (register == 0x1F18 && registers[register] > 0 && registers[register] < 3)
                    {
                        registers[register]++;
                    }
                }
                return values;
            }
        }

        public void WriteSingleRegister(byte slaveAdd, ushort address, ushort value)
        {
            WriteMultipleRegisters(slaveAdd, address, new[] {value});
        }

        public void WriteMultipleRegisters(byte slaveAdd, ushort address, ushort[] values)
        {
            lock (_locker)
            {
                var registers = Registers(slaveAdd);
                for (var i = 0; i < values.Length; i++)
                {
                    Write(registers, (ushort) (address + i), values[i]);
                }
            }
        }

        private void Write(ushort[] registers, ushort register, ushort value)
        {
            if (register == 0x0509 && value == 0x7418)
            {
                // P5-09 restart: refused while the CRC check is on, else the drive comes back
                // disabled with its tuning errors (UF-25, UF-27) cleared.
                if (_crcCheck)
                {
                    throw new IOException("No answer from the drive while it restarts");
                }
                registers[0x1F10] &= 0xFFFB;
                registers[0x1F19] = 0;
                registers[0x1F1B] = 0;
                return;
            }
            registers[register] = value;
            if (register == 0x2105 && value <= 1)
            {
                // F1-05 enable sets or clears status bit 2 of UF-16.
                registers[0x1F10] = (ushort) (value == 1 ? registers[0x1F10] | 4 : registers[0x1F10] & 0xFFFB);
            }
            else if (register == 0x2107)
            {
                // F1-07: 0x100 enters the tuning configuration (UF-14), 0 leaves it, and 0x200/0x300
                // start a tuning (UF-24) when the servo is enabled.
                if (value == 0x100 || value == 0)
                {
                    registers[0x1F0E] = (ushort) (value == 0 ? 0 : 1);
                }
                else if ((value == 0x200 || value == 0x300) && (registers[0x1F10] & 4) != 0)
                {
                    registers[0x1F18] = 1;
                }
            }
        }

        public void CloseTimer()
        {
            TimerOpen = false;
        }

        public void OpenTimer()
        {
            TimerOpen = true;
        }

        public void SetCrcCheck(bool isCheck)
        {
            _crcCheck = isCheck;
        }
    }
}
