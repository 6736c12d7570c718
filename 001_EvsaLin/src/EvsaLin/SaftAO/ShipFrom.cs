    /*
     * Only Address is a DataMember here, so the delivery, warehouse and location fields never
     * reach the serialized output. That includes DeliveryDate, which is formatted at construction.
     * The five-argument constructor replaces all of them and stores the given Address reference.
     */
    using System.Runtime.Serialization;

    namespace EvsaLin.SaftAO
    {
        [DataContract]
        public class ShipFrom
        {
            public string DeliveryID = "DeliveryID";
            public string DeliveryDate = SaftMotor.FormatData(ObteTo.Business.Motor.getDataActual());
            public string WarehouseID = "WarehouseID";
            public string LocationID = "LocationID";
            [DataMember]
            public Address Address = new Address();

            public ShipFrom() { }
            public ShipFrom(string DeliveryID, string DeliveryDate, string WarehouseID, string LocationID, Address Address)
            {
                this.DeliveryID = DeliveryID;
                this.DeliveryDate = DeliveryDate;
                this.WarehouseID = WarehouseID;
                this.LocationID = LocationID;
                this.Address = Address;
            }
        }
    }
